/*
 * Rolling back this migration removes the scale_tickets table from the company database.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using DataModels.Models.Master.Financial;
using DataModels.Models.Scale;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Scale_Tickets : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also deletes every row stored in it, so a rollback loses all
            // scale ticket data.
            migrationBuilder.DropTable(
                name: "scale_tickets");
        }
    }
}
