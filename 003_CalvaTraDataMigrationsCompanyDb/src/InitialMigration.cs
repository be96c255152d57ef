/*
 * Applies the first schema change for the company database: Up enables the citext extension, and
 * the empty Down leaves it installed on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class InitialMigration : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AlterDatabase()
                .Annotation("Npgsql:PostgresExtension:citext", ",,");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
