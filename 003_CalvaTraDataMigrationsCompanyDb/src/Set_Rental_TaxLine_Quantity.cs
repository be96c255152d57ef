/*
 * EF Core migration for the company database that sets quantity to 1 on rental detail and
 * surcharge rows whose tax mode is 'M'.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <summary>
    /// Updating rental tax line Quantity to 1 for tax mode 'M'
    /// </summary>

    [DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Migration("20200407175901_Set_Rental_TaxLine_Quantity")]
    public partial class Set_Rental_TaxLine_Quantity : Migration
    {

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each statement filters on tax_mode alone, so rows that already hold 1 are rewritten
            // as well.
            migrationBuilder.Sql(@"UPDATE rental_details SET quantity = 1 WHERE tax_mode = 'M';");
            migrationBuilder.Sql(@"UPDATE rental_surcharges SET quantity = 1 WHERE tax_mode = 'M';");
        }

        /// <summary>
        /// Left empty, so rolling back leaves the quantities at 1.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
