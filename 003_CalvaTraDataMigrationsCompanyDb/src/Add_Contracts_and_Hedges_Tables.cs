/*
 * Defines an EF Core migration for the company database context that creates three tables:
 * commodity_contract, commodity_hedge and commodity_hedge_detail. Each table has a single
 * non-nullable text id column as its primary key. Down drops the same three tables, returning the
 * schema to its earlier state.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb;

[DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
[Migration("20240801151326_Add_Contracts_and_Hedges_Tables")]
public partial class Add_Contracts_and_Hedges_Tables : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.CreateTable(
            name: "commodity_contract",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false)
            },
            constraints: table =>
            {
                // The key is a string column, so ids must be supplied by the application rather
                // than generated by the database.
                table.PrimaryKey("pk_commodity_contract", x => x.id);
            });

        migrationBuilder.CreateTable(
            name: "commodity_hedge",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("pk_commodity_hedge", x => x.id);
            });

        // Like the other two tables, this one holds only its id, and no foreign key links it to
        // commodity_hedge here.
        migrationBuilder.CreateTable(
            name: "commodity_hedge_detail",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("pk_commodity_hedge_detail", x => x.id);
            });
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
            // No table created in Up references another, so these drops can run in any order.
            // Dropping a table also deletes all of its rows.
            migrationBuilder.DropTable(
                name: "commodity_contract");

            migrationBuilder.DropTable(
                name: "commodity_hedge");

            migrationBuilder.DropTable(
                name: "commodity_hedge_detail");

    }
}
