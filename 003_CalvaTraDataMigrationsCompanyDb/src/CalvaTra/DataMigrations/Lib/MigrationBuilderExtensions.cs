/*
 * Extension methods that switch PostgreSQL trigger firing off and back on around migration data
 * changes; call DisableTriggers first, then EnableTriggers.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.Lib
{
    static class MigrationBuilderExtensions
    {
        internal static void DisableTriggers(this MigrationBuilder migrationBuilder)
        {
            // The replica role skips ordinary triggers, including foreign-key checks, and false
            // keeps this inside the migration transaction.
            migrationBuilder.Sql("SET session_replication_role = replica", false);
        }

        internal static void EnableTriggers(this MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("SET session_replication_role = DEFAULT", false);
        }
    }
}
