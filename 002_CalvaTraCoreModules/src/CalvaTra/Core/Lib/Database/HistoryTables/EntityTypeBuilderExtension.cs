/*
 * Model-builder helpers for history tables: IsHistoryTable maps a keyless entity into the history
 * schema, HasHistoryTable places the live table in core and records its history table as an
 * annotation. Both give ValidRange and UpdatedBy database defaults.
 */
using CalvaTra.DataModels.BaseModels;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace CalvaTra.Core.Lib.Database.HistoryTables;

internal static class EntityTypeBuilderExtension
{
    internal static void IsHistoryTable<THistoryEntity>(this EntityTypeBuilder<THistoryEntity> builder, string tableName = null)
        where THistoryEntity : BaseHistoryModel
    {
        builder.ToTable(tableName ?? builder.Metadata.GetTableName(), "history");
        // Keyless, so EF Core can query history rows but not track or update them.
        builder.HasNoKey();
        builder.ConfigureHistoryFields();
    }

    internal static void HasHistoryTable<TEntity>(this EntityTypeBuilder<TEntity> builder, string historyTableName)
        where TEntity : BaseHistoryModel
    {
        builder.ToTable(builder.Metadata.GetTableName(), "core");
        builder.Metadata.AddAnnotation("HasHistoryTable", $"history.{historyTableName}");

        builder.ConfigureHistoryFields();
    }

    private static void ConfigureHistoryFields<TEntity>(this EntityTypeBuilder<TEntity> builder)
        where TEntity : BaseHistoryModel
    {
        // The default range starts at insert time with an open upper bound.
        builder
            .Property(e => e.ValidRange)
            .HasDefaultValueSql("concat('[', now(), ',]')::tsrange");

        builder
            .Property(e => e.UpdatedBy)
            .HasDefaultValueSql("core.solmeren_current_user()");
    }
}
