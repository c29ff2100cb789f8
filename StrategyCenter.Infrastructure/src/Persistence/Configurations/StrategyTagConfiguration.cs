/*
 * Maps strategy tags onto the "strategyTag" table, where each row pairs a strategy id with a tag
 * name converted to and from its value object.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class StrategyTagConfiguration : IEntityTypeConfiguration<StrategyTagEntity>
{
    public void Configure(EntityTypeBuilder<StrategyTagEntity> builder)
    {
        builder.ToTable("strategyTag").HasKey(s => new { s.StrategyId, s.TagName });
        
        // The composite key allows each tag only once per strategy. The entity's own Id property
        // is ignored and gets no column.
        builder.Ignore(t => t.Id);
        builder.Property(t => t.StrategyId)
            .HasColumnName("strategyId")
            .HasConversion(id => id.Value, id => StrategyId.From(id))
            .IsRequired();
        
        builder.Property(t => t.TagName)
            .HasColumnName("tagName")
            .HasMaxLength(TagName.MaxLength)
            .HasConversion(tag => tag.Value, tag => TagName.From(tag).Value)
            .IsRequired();

        // Deleting a strategy deletes its tags.
        builder
            .HasOne(t => t.Strategy)
            .WithMany(s => s.StrategyTags)
            .HasForeignKey(t => t.StrategyId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
