/*
 * Entity Framework Core migration for the company database that renames the gl_account table's
 * available0 column to cash_flow_type, and renames it back on rollback.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
  [DbContext(typeof(CompanyDbContext))]
  [Migration("20200507150417_Rename_Available0_to_CashFlowType")]
  public partial class Rename_Available0_to_CashFlowType : Migration
  {
    protected override void Up(MigrationBuilder migrationBuilder)
    {
      // Arguments are the current column name, the table, then the new name.
      migrationBuilder.RenameColumn("available0", "gl_account", "cash_flow_type");
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
      // Reverses Up, so a rollback restores the available0 name.
      migrationBuilder.RenameColumn("cash_flow_type", "gl_account", "available0");
    }
  }
}
