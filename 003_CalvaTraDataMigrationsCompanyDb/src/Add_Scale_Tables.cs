using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Scale_Tables : Migration
    {
        /// <summary>
        /// Rolls this migration back by dropping the three scale tables; any rows stored in them
        /// are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "scale_plc_command");

            migrationBuilder.DropTable(
                name: "scale_ticket_inbound");

            migrationBuilder.DropTable(
                name: "scale_ticket_outbound");
        }
    }
}
