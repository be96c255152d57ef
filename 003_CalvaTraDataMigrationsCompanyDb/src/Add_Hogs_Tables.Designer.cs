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
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "hog_investor",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_hog_investor", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "hog_investor_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_hog_investor_detail", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "hog_revenue_and_expense",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_hog_revenue_and_expense", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "hog_sort",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_hog_sort", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "hog_sort_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_hog_sort_detail", x => x.id);
                });
        }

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
