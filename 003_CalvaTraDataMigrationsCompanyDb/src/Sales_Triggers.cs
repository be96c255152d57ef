/*
 * Attaches PostgreSQL row-level triggers to the invoice, invoice_posted, work_order and
 * work_order_posted tables, so every inserted, updated or deleted row runs
 * data_change_notification_id(); Down removes them. The function is not created here, so it must
 * already exist in the database or CREATE TRIGGER fails.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220301154212_Sales_Triggers")]
    public partial class Sales_Triggers : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // FOR EACH ROW fires once per affected row rather than once per statement, and AFTER
            // means the change is already applied when the function runs.
            migrationBuilder.Sql(@"
CREATE TRIGGER update_invoice
    AFTER INSERT OR UPDATE OR DELETE
    ON invoice
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");
            
            migrationBuilder.Sql(@"
CREATE TRIGGER update_invoice_posted
    AFTER INSERT OR UPDATE OR DELETE
    ON invoice_posted
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");
            
            migrationBuilder.Sql(@"
CREATE TRIGGER update_work_order
    AFTER INSERT OR UPDATE OR DELETE
    ON work_order
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");
            
            migrationBuilder.Sql(@"
CREATE TRIGGER update_work_order_posted
    AFTER INSERT OR UPDATE OR DELETE
    ON work_order_posted
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS lets rollback succeed when a trigger is already gone, and each drop names
            // its table because PostgreSQL scopes trigger names per table.
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_invoice ON invoice;");
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_invoice_posted ON invoice_posted;");
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_work_order ON work_order;");
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_work_order_posted ON work_order_posted;");
        }
    }
}
