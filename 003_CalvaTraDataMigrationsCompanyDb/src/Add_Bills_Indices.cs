/*
 * Adds four non-unique, single-column indexes to the bill table, on job_id, po_id, ship_to_code
 * and vendor_id, to speed lookups filtered by those columns; Down drops the same four by name to
 * reverse it.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220526215747_Add_Bills_Indices")]
    public partial class Add_Bills_Indices : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateIndex("ix_bill_job_id", "bill", "job_id");

            migrationBuilder.CreateIndex("ix_bill_po_id", "bill", "po_id");

            migrationBuilder.CreateIndex("ix_bill_ship_to_code", "bill", "ship_to_code");

            migrationBuilder.CreateIndex("ix_bill_vendor_id", "bill", "vendor_id");
        }

        /// <summary>
        /// The index names and the bill table here must match those used in Up exactly, or the
        /// rollback cannot find the indexes to drop.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex("ix_bill_job_id", "bill");

            migrationBuilder.DropIndex("ix_bill_po_id", "bill");

            migrationBuilder.DropIndex("ix_bill_ship_to_code", "bill");

            migrationBuilder.DropIndex("ix_bill_vendor_id", "bill");
        }
    }
}
