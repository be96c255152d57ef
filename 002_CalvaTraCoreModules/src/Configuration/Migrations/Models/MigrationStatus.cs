/*
 * Describes a migration's state for GraphQL clients: not started, pending, failed or success. Each
 * Migration object carries one.
 */
using HotChocolate;

namespace CalvaTra.Core.Modules.Configuration.Migrations.Models
{
    [GraphQLDescription("Migration Status")]
    public enum MigrationStatus
    {
        [GraphQLDescription("Not-Started")]
        NotStarted,

        [GraphQLDescription("Pending")]
        Pending,

        [GraphQLDescription("Failed")]
        Failed,

        [GraphQLDescription("Success")]
        Success
    }
}
