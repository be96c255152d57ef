/*
 * EF Core migration that renames the rental_surcharges column price to extended_price when
 * applied, and renames it back when reverted, so the two methods must stay exact mirrors.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200331215328_Standardize_Rental_Colunm_Names")]
    public partial class Standardize_Rental_Colunm_Names : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            
			// Renaming in place keeps the existing values, unlike dropping and re-adding the
			// column.
			migrationBuilder.RenameColumn(
				name: "price",
				table: "rental_surcharges",
				newName: "extended_price"
				);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
				// Uses the same table and swapped names as Up, so reverting restores the earlier
				// schema.
				migrationBuilder.RenameColumn(
					name: "extended_price",
					table: "rental_surcharges",
					newName: "price"
				);
        }
    }
}
