/*
 * Renames three columns as an EF Core migration, two on salesperson_commission and one on
 * purchase_discount_detail. Up applies the new names and Down maps each one back, so the migration
 * can be rolled back while the column data stays in place.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221117211630_Update_Salesperson_Commission_Fields")]
    public partial class Update_Salesperson_Commission_Fields : Migration
    {
        /// <summary>
        /// The three renames touch different columns, so their order does not matter.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "commission",
                table: "salesperson_commission",
                newName: "rate");

            migrationBuilder.RenameColumn(
                name: "level",
                table: "salesperson_commission",
                newName: "category");

            migrationBuilder.RenameColumn(
                name: "threshhold",
                table: "purchase_discount_detail",
                newName: "threshold");
        }

        /// <summary>
        /// Each old name here must match Up's source name exactly, including "threshhold".
        /// Otherwise rollback leaves a column name the previous model does not expect.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "rate",
                table: "salesperson_commission",
                newName: "commission");

            migrationBuilder.RenameColumn(
                name: "category",
                table: "salesperson_commission",
                newName: "level");

            migrationBuilder.RenameColumn(
                name: "threshold",
                table: "purchase_discount_detail",
                newName: "threshhold");
        }
    }
}
