/*
 * Adds a non-nullable decimal price column to rental_surcharges and rental_details; Up applies it
 * when migrating forward and Down drops both again when reverting.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200404114652_Add_Price_Fields")]
    public partial class Add_Price_Fields : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
           // The default of 0 gives rows that already exist a price, so the non-null column can be
           // added.
           migrationBuilder.AddColumn<decimal>(
               name: "price",
               table: "rental_surcharges",
               nullable: false,
               defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
               name: "price",
               table: "rental_details",
               nullable: false,
               defaultValue: 0m);

        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards stored prices, and rerunning Up restores only 0.
            migrationBuilder.DropColumn("price", "rental_surcharges");
            migrationBuilder.DropColumn("price", "rental_details");
        }
    }
}
