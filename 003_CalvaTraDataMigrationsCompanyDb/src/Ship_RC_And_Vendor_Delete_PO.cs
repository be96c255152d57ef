/*
 * Rewrites flag values in existing rows. In vendor, customer and name, ship_residential_commercial
 * values other than 'C' become 'R'. In vendor, delete_po values outside 'Y' and 'C' become 'N'.
 * The updates run between DisableTriggers and EnableTriggers.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataMigrations.Lib;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20231012220208_Ship_RC_And_Vendor_Delete_PO")]
    public partial class Ship_RC_And_Vendor_Delete_PO : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DisableTriggers();
            // Rows where the column is NULL are not matched, because NULL != 'C' is not true in
            // SQL, so those rows keep NULL.
            migrationBuilder.Sql("UPDATE vendor SET ship_residential_commercial='R' WHERE ship_residential_commercial != 'C'", suppressTransaction: false);
            migrationBuilder.Sql("UPDATE customer SET ship_residential_commercial='R' WHERE ship_residential_commercial != 'C'", suppressTransaction: false);
            migrationBuilder.Sql("UPDATE name SET ship_residential_commercial='R' WHERE ship_residential_commercial != 'C'", suppressTransaction: false);
            // For example, 'X' becomes 'N' while 'Y' and 'C' are kept; a NULL delete_po is not
            // matched by NOT IN and stays NULL.
            migrationBuilder.Sql("UPDATE vendor SET delete_po='N' WHERE delete_po NOT IN ('Y', 'C')", suppressTransaction: false);
            migrationBuilder.EnableTriggers();
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
