/*
 * EF Core migration that moves each salesperson's non-empty default commission code into
 * salesperson_commission as an empty-category rate row, then blanks the column; Down reverses it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221118164151_Migrate_Salesperson_Default_Commission_Code")]
    public partial class Migrate_Salesperson_Default_Commission_Code : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"INSERT INTO salesperson_commission (salesperson_id, category, rate)
SELECT s.id, '', s.default_commission_code
    FROM salesperson s
WHERE s.default_commission_code <> ''");

            // Runs after the insert; reversing the order would lose every code.
            migrationBuilder.Sql(@"UPDATE salesperson SET default_commission_code = ''");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The join matches only empty-category rows, so salespeople without one keep ''.
            migrationBuilder.Sql(@"UPDATE salesperson set default_commission_code = sc.rate
FROM salesperson_commission sc 
WHERE sc.category = '' AND sc.salesperson_id = salesperson.id");



            // Removes every empty-category row, including any added after Up ran.
            migrationBuilder.Sql(@"DELETE FROM salesperson_commission WHERE category = ''");
        }
    }
}
