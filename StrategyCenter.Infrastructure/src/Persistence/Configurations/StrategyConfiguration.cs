/*
 * Maps the strategy entity onto the "strategy" table for Entity Framework Core. It sets column
 * names, lengths, value-object conversions and database defaults, links each strategy to its
 * owning user and instrument, and makes names unique per account. Configure runs once while the
 * model is built, and the converters run on every write and load.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class StrategyConfiguration : IEntityTypeConfiguration<StrategyEntity>
{
    public void Configure(EntityTypeBuilder<StrategyEntity> builder)
    {
        builder.ToTable("strategy").HasKey(s => s.Id);

        // The id is stored as its Value and rebuilt with StrategyId.From. An id equal to the
        // StrategyId.Null sentinel counts as unset, so the database generates it on insert.
        builder.Property(s => s.Id)
            .ValueGeneratedOnAdd()
            .HasConversion(id => id.Value, id => StrategyId.From(id))
            .HasSentinel(StrategyId.Null);

        builder.Property(s => s.Name).HasColumnName("name").HasMaxLength(200).IsRequired();

        builder.Property(s => s.DisplayName).HasColumnName("displayName").HasMaxLength(200).IsRequired();
        
        // Stored as a plain string and rebuilt through From(...).Value on load; this column is
        // also the user foreign key below.
        builder.Property(s => s.UserAccount)
            .HasColumnName("userAccount")
            .HasMaxLength(UserAccount.MaxLength)
            .HasConversion(account => account.Value, account => UserAccount.From(account).Value)
            .IsRequired();

        builder.Property(s => s.SymbolRoot)
            .HasColumnName("symbolRoot")
            .HasMaxLength(SymbolRoot.MaxLength)
            .HasConversion(root => root.Value, root => SymbolRoot.From(root).Value).IsRequired();
        
        // The list is stored as one comma-joined string, for example ["TX","MTX"] as "TX,MTX",
        // with null saved as "". Loading splits on commas and drops empty entries. The comparer
        // detects changes by comparing elements in order.
        builder.Property(s => s.TradingSymbolRoots)
            .HasColumnName("tradingSymbolRoots")
            .HasConversion(
                v => string.Join(",", v ?? new List<string>()), 
                v => v.Split(",", System.StringSplitOptions.RemoveEmptyEntries)
            )
            .Metadata.SetValueComparer(new ValueComparer<IReadOnlyList<string>>(
                (obj, otherObj)=> obj.SequenceEqual(otherObj),
                obj => obj.GetHashCode(), 
                obj => obj 
            ));
        
        builder.Property(s => s.Description).HasColumnName("description").HasMaxLength(3000).IsRequired();

        builder.Property(s => s.BarInterval).HasColumnName("barInterval").IsRequired();

        builder.Property(s => s.BarType).HasColumnName("barType")
            .HasEnumerationNameConversion().IsRequired();

        // Allows up to 12 integer digits and 3 decimal places.
        builder.Property(s => s.InitialCapital).HasColumnName("initialCapital")
            .HasColumnType("decimal(15, 3)").IsRequired();

        builder.Property(s => s.Currency).HasColumnName("currency")
            .HasEnumerationNameConversion().IsRequired();

        builder.Property(s => s.MaxPosition).HasColumnName("maxPosition").IsRequired();

        // If the property holds its CLR default, EF leaves it out of the insert and the database
        // default of 3 applies.
        builder.Property(s => s.MaxOrderMultiplier).HasColumnName("maxOrderMultiplier").HasDefaultValue(3).IsRequired();

        builder.Property(s => s.UpdatedDatetime).HasColumnName("updatedDatetime").IsRequired();

        builder.Property(s => s.EnableTrading).HasColumnName("enableTrading").HasDefaultValue(false).IsRequired();
        
        builder.Property(s => s.EnableSubscription).HasColumnName("enableSubscription").HasDefaultValue(false).IsRequired();
        
        // With a database default of true, EF would treat false as unset and let true win.
        // ValueGeneratedNever makes EF always send the value, so false can be saved.
        builder.Property(s => s.EnableUpload).HasColumnName("enableUpload").HasDefaultValue(true).ValueGeneratedNever().IsRequired();
        
        builder.Property(s => s.EnableContractRoll).HasColumnName("enableContractRoll").HasDefaultValue(true).ValueGeneratedNever().IsRequired();
        
        builder.Property(s => s.Recommended).HasColumnName("recommended").HasDefaultValue(false).IsRequired();

        // define relationships
        builder
            .HasOne(s => s.User)
            .WithMany(u => u.Strategies)
            .HasForeignKey(s => s.UserAccount)
            .OnDelete(DeleteBehavior.Cascade);

        // Deleting a user cascades to that user's strategies. Restrict blocks deleting an
        // instrument that strategies still reference.
        builder
            .HasOne(s => s.Instrument)
            .WithMany(inst => inst.Strategies)
            .HasForeignKey(s => s.SymbolRoot)
            .OnDelete(DeleteBehavior.Restrict);

        // A name may appear only once per account, but other accounts may reuse it.
        builder.HasIndex(s => new { s.Name, s.UserAccount }).IsUnique();
    }
}
