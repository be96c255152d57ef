/*
 * Renames two columns of the form1099 table as an Entity Framework Core migration, with Up
 * applying the new names and Down restoring the old ones.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210114212312_Rename_1099_Fields")]
    public partial class Rename_1099_Fields : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each rename keeps the column and its stored values and only changes the name, so
            // existing rows carry over, for example a dividend value becomes other_income.
            migrationBuilder.RenameColumn(
                name: "dividend",
                table: "form1099",
                newName: "other_income");
            migrationBuilder.RenameColumn(
                name: "w2amount",
                table: "form1099",
                newName: "medical");
        }

        /// <summary>
        /// Down undoes the two renames from Up in reverse order and maps each new name back to its
        /// original.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "medical",
                table: "form1099",
                newName: "w2amount");
            migrationBuilder.RenameColumn(
                name: "other_income",
                table: "form1099",
                newName: "dividend");
        }
    }
}
