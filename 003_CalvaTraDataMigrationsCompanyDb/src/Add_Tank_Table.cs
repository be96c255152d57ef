/*
 * Rolls back this migration by removing the tanks table and all of its rows.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Tank_Table : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also discards its data, so rolling back loses every stored tank.
            migrationBuilder.DropTable(
                name: "tanks");
        }
    }
}
