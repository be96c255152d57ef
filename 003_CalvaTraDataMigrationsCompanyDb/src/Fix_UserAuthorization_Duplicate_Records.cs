/*
 * Entity Framework Core migration that rekeys user_authorizations on user_id in place of the
 * separate id column, so the table can hold at most one row per user. Down drops that key, makes
 * user_id nullable again and re-adds id.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240125175352_Fix_UserAuthorization_Duplicate_Records")]
    public partial class Fix_UserAuthorization_Duplicate_Records : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The key has to go first, because the id column it covers cannot be dropped while
            // keyed, and the new key reuses the same name.
            migrationBuilder.DropPrimaryKey("pk_user_authorizations", "user_authorizations");

            migrationBuilder.DropColumn(
                name: "id",
                table: "user_authorizations");

            // Primary key columns must be non-nullable, so user_id is made required before the key
            // is added on it.
            migrationBuilder.AlterColumn<string>(
                name: "user_id",
                table: "user_authorizations",
                type: "text",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "text",
                oldNullable: true);

            // Adding this key fails if any user_id value already appears in more than one row.
            migrationBuilder.AddPrimaryKey(
                name: "pk_user_authorizations",
                table: "user_authorizations",
                column: "user_id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropPrimaryKey("pk_user_authorizations", "user_authorizations");

            migrationBuilder.AlterColumn<string>(
                name: "user_id",
                table: "user_authorizations",
                type: "text",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "text");

            // The restored id column is required with a default value, so existing rows all
            // receive that same value.
            migrationBuilder.AddColumn<string>(
                name: "id",
                table: "user_authorizations",
                type: "text",
                nullable: false,
                defaultValue: "");
        }
    }
}
