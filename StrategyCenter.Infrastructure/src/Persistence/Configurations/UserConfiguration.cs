/*
 * Maps the user entity to the "user" table, converting the account and password value objects to
 * strings and back, storing the role by its enumeration name and packing readable strategy ids
 * into one comma-separated column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class UserConfiguration : IEntityTypeConfiguration<UserEntity>
{
    public void Configure(EntityTypeBuilder<UserEntity> builder)
    {
        builder.ToTable("user")
            .HasKey(user => user.Id);

        builder.Property(user => user.Id)
            .HasColumnName("account")
            .HasMaxLength(UserAccount.MaxLength)
            .HasConversion(account => account.Value, account => UserAccount.From(account).Value)
            .IsRequired();

        builder.Property(user => user.Password)
            .HasColumnName("password")
            .HasMaxLength(128)
            .HasConversion(password => password.Value, password => UserPassword.HashedPassword(password).Value)
            .IsRequired();

        builder.Property(user => user.Name)
            .HasColumnName("name")
            .HasMaxLength(128)
            .IsRequired();

        builder.Property(user => user.Role)
            .HasColumnName("role")
            .HasEnumerationNameConversion<RoleType>()
            .IsRequired();

        // For example, [3, 17] is stored as "3,17", and an empty string reads back as an empty
        // array because of RemoveEmptyEntries; the comparer checks element order so in-place edits
        // are saved.
        builder.Property(u => u.ReadableStrategies)
            .HasConversion(
                v => string.Join(",", v),
                v => v.Split(",", StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray())
            .Metadata.SetValueComparer(new ValueComparer<IReadOnlyList<int>>(
                (obj, otherObj) => obj.SequenceEqual(otherObj),
                obj => obj.GetHashCode(),
                obj => obj));


        // ValueGeneratedNever makes EF send the property's own value on insert, so false is
        // written instead of falling back to the column default.
        builder.Property(user => user.EnableLogin)
            .HasColumnName("enableLogin")
            .HasDefaultValue(true)
            .ValueGeneratedNever()
            .IsRequired();

        builder.Property(user => user.EnableUpload)
            .HasColumnName("enableUpload")
            .HasDefaultValue(true)
            .ValueGeneratedNever()
            .IsRequired();
    }
}
