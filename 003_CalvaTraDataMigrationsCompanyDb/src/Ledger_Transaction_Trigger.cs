/*
 * Migration that adds a PostgreSQL row-level trigger so each insert, update or delete on
 * ledger_bank_transactions calls data_change_notification_id after the change; Down removes it
 * again.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb;

[DbContext(typeof(CompanyDbContext))]
[Migration("20220210192544_Ledger_Transaction_Trigger")]
public partial class Ledger_Transaction_Trigger : Migration
{
	protected override void Up(MigrationBuilder migrationBuilder)
	{
		// PostgreSQL rejects CREATE TRIGGER when the named function does not exist, so
		// data_change_notification_id must already be defined when this runs.
		migrationBuilder.Sql(@"
CREATE TRIGGER update_ledger_bank_transaction
    AFTER INSERT OR UPDATE OR DELETE
    ON ledger_bank_transactions
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");
	}
	protected override void Down(MigrationBuilder migrationBuilder)
	{
		// IF EXISTS keeps the rollback from failing when the trigger is already gone.
		migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_ledger_bank_transaction ON ledger_bank_transactions;");
	}
}
