/*
 * Entity Framework Core migration for the company database that adds an optional text column
 * tax_mode to rental_details on Up and removes it on Down.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200206202113_Add_TaxMode_to_RentalDetail")]
    public partial class Add_TaxMode_to_RentalDetail : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get null and no default value is needed.
            migrationBuilder.AddColumn<String>(
                name: "tax_mode",
                table: "rental_details",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any tax_mode values stored since Up ran.
            migrationBuilder.DropColumn(
                name: "tax_mode",
                table: "rental_details");
        }
    }
}
