/*
 * Moves per-letter commission codes from the salesperson columns commission_code_a to
 * commission_code_z into rows of a new salesperson_commission table, and back again on rollback.
 * Up creates the table, copies each non-empty code as a row tagged with its uppercase letter, then
 * blanks that column. Down writes each row back into its letter's column, then drops the table.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221106043028_Add_Salesperson_Commission_Table")]
    public partial class Add_Salesperson_Commission_Table : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "salesperson_commission",
                columns: table => new
                {
                    salesperson_id = table.Column<string>(type: "text", nullable: false),
                    level = table.Column<string>(type: "text", nullable: false),
                    commission = table.Column<string>(type: "text", nullable: false),
                });

            // Walks the 26 letters a to z; for 'c', column commission_code_c becomes rows with
            // level 'C'.
            for (int i = (int)'a'; i <= (int)'z'; i++)
            {
                char level = (char)i;
                migrationBuilder.Sql($@"INSERT INTO salesperson_commission (salesperson_id, level, commission) 
SELECT s.id, '{level.ToString().ToUpper()}', s.commission_code_{level}
FROM salesperson s
WHERE s.commission_code_{level} is NOT NULL AND s.commission_code_{level} != ''");
                // Runs after the copy and sets every row to '', including rows that were NULL.
                migrationBuilder.Sql($"UPDATE salesperson set commission_code_{level} = ''");
            }
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            for (int i = (int)'a'; i <= (int)'z'; i++)
            {
                char level = (char)i;

                // Only salespeople with a row for this level are updated; the others keep ''.
                migrationBuilder
                    .Sql($@"UPDATE salesperson
SET commission_code_{level} = sc.commission
FROM salesperson_commission sc
    WHERE sc.level = '{level.ToString().ToUpper()}' AND sc.salesperson_id = salesperson.id;");
            }
            // Comes after the loop because each restore reads from this table.
            migrationBuilder.DropTable(
                name: "salesperson_commission");
        }
    }
}
