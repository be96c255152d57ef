using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Cabinet_and_Sales_Lead_tables : Migration
    {
        /// <summary>
        /// Rolls this migration back by dropping each of the eleven tables it adds. Every row
        /// stored in them is deleted, so run it only when that data can be discarded.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "cabinet");

            migrationBuilder.DropTable(name: "cabinet_formula");

            migrationBuilder.DropTable(name: "cabinet_formula_detail");

            migrationBuilder.DropTable(name: "cabinet_order");

            migrationBuilder.DropTable(name: "cabinet_shop_order");

            migrationBuilder.DropTable(name: "cabinet_shop_order_posted");

            migrationBuilder.DropTable(name: "cabinet_shop_order_unit");

            migrationBuilder.DropTable(name: "cabinet_shop_order_unit_detail");

            migrationBuilder.DropTable(name: "sales_lead");

            migrationBuilder.DropTable(name: "sales_lead_source");

            migrationBuilder.DropTable(name: "sales_lead_status_reason");
        }
    }
}
