using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb;

public partial class Add_Market_Price_and_Purchase_Discount_tables : Migration
{
    #region Overrides

    /// <summary>
    /// Reverts this migration; dropping these tables also deletes every row stored in them.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable("market_price");

        migrationBuilder.DropTable("purchase_discount");

        migrationBuilder.DropTable("purchase_discount_detail");
    }

    #endregion
}
