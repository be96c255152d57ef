/*
 * Entity Framework Core migration that adds three nullable sales tax columns to the "name" table
 * and drops them again on rollback, so Up and Down mirror each other.
 */
namespace CalvaTra.DataMigrations.CompanyDb
{
    using System;
    using CalvaTra.Core.Configuration.Database;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220418152949_Add_Sales_Tax_Fields")]
    public partial class Add_Sales_Tax_Fields : Migration
    {
        /// <summary>
        /// Every new column is nullable, so existing rows keep working without a default value
        /// being supplied.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The "date" column type keeps only the calendar day; any time part of the mapped
            // DateTime is not stored.
            migrationBuilder.AddColumn<DateTime>(
                name: "sales_tax_expire",
                table: "name",
                type: "date",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "tax_number",
                table: "name",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "tax_status",
                table: "name",
                type: "text",
                nullable: true);
        }

        /// <summary>
        /// Rolling back drops all three columns, and any values written into them are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "sales_tax_expire",
                table: "name");

            migrationBuilder.DropColumn(
                name: "tax_number",
                table: "name");

            migrationBuilder.DropColumn(
                name: "tax_status",
                table: "name");
        }
    }
}
