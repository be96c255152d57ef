/*
 * Migration whose Up step replaces a PostgreSQL function that returns ledger detail rows for a
 * range of GL accounts and also adds consolidated copies of department-level rows. Down is empty,
 * so rolling back leaves the replaced function in place.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
	/// <inheritdoc />
	[DbContext(typeof(CompanyDbContext))]
	[Migration("20230217184618_Fix_Consolidated_Account_Reporting")]
	public partial class Fix_Consolidated_Account_Reporting : Migration
	{
		/// <inheritdoc />
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// Department accounts are detected as ids above the multiplier and folded back by
			// modulo. For example, with multiplier 10000 and sale start 400, account 30450 gives
			// 450, so the row appears again as account 450. If the multiplier setting is not
			// positive, MAX(id)+1 exceeds every account, so no consolidated rows appear. The range
			// filter runs after UNION ALL, so it applies to both original and folded ids.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details_w_consolidated(
	start_gl_id bigint,
	end_gl_id bigint,
	bal_sheet_start_date date,
	bal_sheet_end_date date,
	pl_start_date date,
	pl_end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, line_num bigint, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$

WITH setup AS (
    SELECT sale_start_gl_account_id, CASE WHEN department_multiplier > 0 THEN department_multiplier ELSE (SELECT MAX(id) + 1 FROM gl_account) END as department_multiplier 
    FROM system_setup WHERE id = '#' LIMIT 1
), details AS (
    SELECT ledger, id, date, vendor_id, total_amount, line_num, account_id, amount, remark
    FROM gl_accounts_ledger_details(0, 999999999999, bal_sheet_start_date, bal_sheet_end_date, pl_start_date, pl_end_date)
), consolidated AS (
    SELECT ledger, id, date, vendor_id, total_amount, line_num, account_id % (SELECT department_multiplier FROM setup) AS account_id, amount, remark
    FROM details
    WHERE account_id > (SELECT department_multiplier FROM setup) 
        AND account_id % (SELECT department_multiplier FROM setup) >= (SELECT sale_start_gl_account_id FROM setup)
)
SELECT *
FROM (
    SELECT * FROM details
    UNION ALL 
    SELECT * FROM consolidated
) t
WHERE account_id BETWEEN start_gl_id AND end_gl_id;
$BODY$;
            ");
		}

		/// <inheritdoc />
		protected override void Down(MigrationBuilder migrationBuilder)
		{
		}
	}
}
