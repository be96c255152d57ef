using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    public partial class Add_Lumber_Tables : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back this migration drops all five lumber tables together with their rows;
            // reapplying it recreates only empty tables, not the board or manufacturing data.
            migrationBuilder.DropTable(
                name: "board");

            migrationBuilder.DropTable(
                name: "manufacturing_dashboard");

            migrationBuilder.DropTable(
                name: "manufacturing_dashboard_detail");

            migrationBuilder.DropTable(
                name: "manufacturing_process");

            migrationBuilder.DropTable(
                name: "manufacturing_process_detail");
        }
    }
}
