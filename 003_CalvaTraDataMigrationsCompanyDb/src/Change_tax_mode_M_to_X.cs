/*
 * Entity Framework Core migration for the company database that rewrites the stored tax mode 'M'
 * to 'X' in the rental surcharge and rental detail tables.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200601202112_Change_tax_mode_M_to_X")]
    public partial class Change_tax_mode_M_to_X : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only rows holding 'M' match, so other codes are untouched, and running these
            // statements again changes nothing further.
            migrationBuilder.Sql(@"
                UPDATE public.rental_surcharges SET tax_mode = 'X' WHERE tax_mode = 'M';
                UPDATE rental_details SET tax_mode = 'X' WHERE tax_mode = 'M';
            ");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
