/*
 * EF Core migration that reshapes PostgreSQL rows for the integrations configuration. Up nests
 * each value under one default environment, and Down lifts the enabled environment's config back
 * out.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Migration("20220714113411_Migrate_Configurations")]
    public partial class Migrate_Configurations : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Example: a value {"url":"x"} becomes
            // {"enabled_environment":"default","environments":{"default":{"name":"Default","config":{"url":"x"}}}}.
            migrationBuilder.Sql(
                @"
UPDATE configurations SET value = json_build_object(
    'enabled_environment', 'default',
    'environments', json_build_object(
        'default', json_build_object(
            'name', 'Default',
            'config', configurations.value
        )
    )
) WHERE module = 'integrations' AND key = 'configuration';"
            );
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Takes the enabled environment's name as text and uses it as the key into
            // environments, then returns that entry's config, which restores what Up wrapped.
            migrationBuilder.Sql(
                @"
UPDATE configurations SET value = value -> 'environments' -> (value ->> 'enabled_environment')::text -> 'config'
WHERE module = 'integrations' AND key = 'configuration';"
            );
        }
    }
}
