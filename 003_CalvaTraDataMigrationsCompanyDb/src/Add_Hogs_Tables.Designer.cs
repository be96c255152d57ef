using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Hogs_Tables : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "hog_investor_detail");

            migrationBuilder.DropTable(
                name: "hog_revenue_and_expense");

            migrationBuilder.DropTable(
                name: "hog_sort_detail");

            migrationBuilder.DropTable(
                name: "hog_investor");

            migrationBuilder.DropTable(
                name: "hog_sort");
        }
    }
}
