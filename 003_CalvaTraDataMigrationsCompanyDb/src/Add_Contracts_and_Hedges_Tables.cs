using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb;

[DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
[Migration("20240801151326_Add_Contracts_and_Hedges_Tables")]
public partial class Add_Contracts_and_Hedges_Tables : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
            // Rolling back deletes these three tables and every row in them, and nothing here
            // copies the data out first.
            migrationBuilder.DropTable(
                name: "commodity_contract");

            migrationBuilder.DropTable(
                name: "commodity_hedge");

            migrationBuilder.DropTable(
                name: "commodity_hedge_detail");

    }
}
