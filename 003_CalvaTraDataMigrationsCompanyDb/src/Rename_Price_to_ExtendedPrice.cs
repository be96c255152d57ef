/*
 * Entity Framework Core migration for the company database that renames the rental_details column
 * price to extended_price when applied and back when rolled back.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200330184346_Rename_Price_to_ExtendedPrice")]
    public partial class Rename_Price_to_ExtendedPrice : Migration
    {
        /// <inheritdoc/>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Arguments are the column, its table, then the new name; renaming keeps the stored
            // values.
            migrationBuilder.RenameColumn("price", "rental_details", "extended_price");
        }

        /// <inheritdoc/>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Mirrors Up so rollback restores the old name.
            migrationBuilder.RenameColumn("extended_price", "rental_details", "price");
        }
    }
}
