/*
 * Entity Framework Core migration for CompanyDbContext that replaces a PostgreSQL function. Up
 * runs raw SQL so that the function returns each ledger detail row plus a consolidated copy of
 * department-level rows. Down does nothing.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210810185804_Fix_Consolidated_Load")]
    public partial class Fix_Consolidated_Load : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Rows whose account_id exceeds department_multiplier are repeated with account_id
            // taken modulo the multiplier, but only if that remainder is at least
            // sale_start_gl_account_id. For example, with a multiplier of 1000, account 3045 is
            // repeated as 45. UNION ALL keeps both rows. If system_setup has no row with id '#',
            // the comparisons are NULL and no consolidated rows appear.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details_w_consolidated(
	start_gl_id bigint,
	end_gl_id bigint,
	bal_sheet_start_date date,
	bal_sheet_end_date date,
	pl_start_date date,
	pl_end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
WITH setup AS (
	SELECT sale_start_gl_account_id, department_multiplier FROM system_setup WHERE id = '#' LIMIT 1
), details AS (
	SELECT ledger, id, date, vendor_id, total_amount, account_id, amount, remark
	FROM gl_accounts_ledger_details(start_gl_id, end_gl_id, bal_sheet_start_date, bal_sheet_end_date, pl_start_date, pl_end_date)
), consolidated AS (
	SELECT ledger, id, date, vendor_id, total_amount, account_id % (SELECT department_multiplier FROM setup) AS account_id, amount, remark
	FROM details
	WHERE account_id > (SELECT department_multiplier FROM setup) 
		AND account_id % (SELECT department_multiplier FROM setup) >= (SELECT sale_start_gl_account_id FROM setup)
)
SELECT * FROM details
UNION ALL 
SELECT * FROM consolidated
$BODY$;
");
        }

        /// <summary>
        /// Rollback leaves in place the function that Up created.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
