/*
 * Places an entity's table in the "search" schema under its existing name, and indexes its Terms
 * column with a PostgreSQL GIN index using pg_trgm trigram operators, which can serve substring
 * and similarity searches. The entity must have a property named Terms. The builder is returned so
 * calls can be chained.
 */
using Hangfire;
using Hangfire.Server;
using Hangfire.Storage;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Lib.Database.SuperSearch
{
    static class EntityTypeBuilderExtension
    {
        internal static EntityTypeBuilder<TEntity> ToSuperSearchTable<TEntity>(
            this EntityTypeBuilder<TEntity> entityTypeBuilder) where TEntity : class
        {
            entityTypeBuilder.ToTable(entityTypeBuilder.Metadata.GetTableName(), "search");
            entityTypeBuilder
                .HasIndex(nameof(TableFor<TEntity>.Terms))
                .HasMethod("gin")
                .HasOperators("gin_trgm_ops");

            return entityTypeBuilder;
        }
    }
}
