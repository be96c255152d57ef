/*
 * Database migration that rewrites two PostgreSQL reporting functions by running raw SQL through
 * the migration builder. The first function returns general-ledger detail rows plus consolidated
 * copies of department-coded accounts. The second builds a bank reconciliation for one statement:
 * its transactions, the statement totals and an adjusted balance. Down runs no SQL.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221014130005_Update_Financial_Report_Functions")]
    public partial class Update_Financial_Report_Functions : Migration
    {
        /// <summary>
        /// Each CREATE OR REPLACE statement is independent, so applying Up again replaces the
        /// definitions rather than failing on existing functions.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The consolidated rows reduce department-coded account ids to a base account with
            // modulo. For example, with multiplier 10000, account 30405 becomes 405, and the row
            // is kept only if 405 is at least sale_start_gl_account_id. Only ids greater than the
            // multiplier are consolidated. When the multiplier is zero or negative, the fallback
            // MAX(id)+1 makes that filter reject every gl_account id. With no matching
            // system_setup row, the subqueries yield NULL and no consolidated rows appear. UNION
            // ALL keeps both copies, so a department row appears once under its own id and once
            // under its base id.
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
	SELECT sale_start_gl_account_id, CASE WHEN department_multiplier > 0 THEN department_multiplier ELSE (SELECT MAX(id) + 1 FROM gl_account) END as department_multiplier 
    FROM system_setup WHERE id = '#' LIMIT 1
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

            // current_statement computes computer_balance by summing ledger amounts for the
            // statement's account from 1900-01-01 through the statement date. The WHERE clause
            // keeps three kinds of transaction: those returned on this statement; earlier ones
            // never returned and not internal, or returned on a statement dated the same or later;
            // and later-dated ones returned on this or an earlier statement. The sign of amount
            // plus paycheck_amount decides debit or credit, and a zero sum gives neither. The
            // window sums total the grouped set. LEFT JOIN ON true still yields one statement row
            // when no transaction matches. The adjusted balance starts from end_balance, subtracts
            // outstanding debits, adds outstanding credits, adds future debits and subtracts
            // future credits. For example, 1000 - 200 + 50 + 0 - 30 = 820. The difference is the
            // absolute gap between this value and computer_balance.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.bank_statement_outstanding_transactions(
	statement_id bigint)
    RETURNS TABLE(statement_id bigint, bank_gl_account_id bigint, statement_date timestamp without time zone, start_balance numeric, end_balance numeric, debits numeric, credits numeric, debits_returned numeric, credits_returned numeric, debits_returned_future numeric, credits_returned_future numeric, debits_outstanding numeric, credits_outstanding numeric, debits_internal numeric, credits_internal numeric, adjusted_bank_balance numeric, computer_balance numeric, difference numeric, ledger_type text, ledger integer, id numeric, reference_number text, date date, contact_id text, contact_name text, debit numeric, credit numeric, is_internal boolean, is_outstanding boolean, is_returned_future boolean) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$


WITH current_statement AS (
	SELECT * 
	FROM bank_statements AS s
	LEFT JOIN LATERAL (
		SELECT SUM(amount) AS computer_balance 
		FROM gl_accounts_ledger_details(s.gl_account_id, s.gl_account_id, '1900-01-01', s.date::date)
	) AS calc_balance ON true
	WHERE id = statement_id
), transactions AS (
	SELECT 
		SUM(CASE WHEN is_outstanding = false AND is_internal = false THEN debit END) OVER() AS debits_returned,
		SUM(CASE WHEN is_outstanding = false AND is_internal = false THEN credit END) OVER() AS credits_returned,
		SUM(CASE WHEN is_returned_future THEN debit END) OVER() AS debits_returned_future,
		SUM(CASE WHEN is_returned_future THEN credit END) OVER() AS credits_returned_future,
		SUM(CASE WHEN is_outstanding THEN debit END) OVER() AS debits_outstanding,
		SUM(CASE WHEN is_outstanding THEN credit END) OVER() AS credits_outstanding,
		SUM(CASE WHEN is_internal THEN debit END) OVER() AS debits_internal,
		SUM(CASE WHEN is_internal THEN credit END) OVER() AS credits_internal,
		t.ledger_type, t.ledger, t.id, t.reference_number, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
	FROM ledger_bank_transactions AS t
	LEFT JOIN bank_statements AS s ON s.id = t.bank_statement_id
	LEFT JOIN vendor AS v ON v.id = t.vendor_id
	LEFT JOIN employee AS e ON e.id = t.employee_id,
		LATERAL (SELECT COALESCE(COALESCE(v.id, e.id), '') AS contact_id) c_id,
		LATERAL (SELECT resolve_name(COALESCE(COALESCE(v.name, e.name), vendor_id || employee_id)) AS contact_name) c_name,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount < 0 THEN (t.paycheck_amount + t.amount) * -1 END AS debit) d,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount > 0 THEN (t.paycheck_amount + t.amount) END AS credit) c,
		LATERAL (SELECT CASE WHEN s.id IS NULL OR s.date > (SELECT date FROM current_statement) THEN true ELSE false END AS is_outstanding) o,
		LATERAL (SELECT CASE WHEN s.date <= (SELECT date FROM current_statement) AND t.date > s.date THEN true ELSE false END AS is_returned_future) f
	WHERE s.id = (SELECT id FROM current_statement)								--Current returned transactions
		OR (
			t.date <= (SELECT date FROM current_statement)							--Prior transaction
			AND ((s.id IS NULL AND t.is_internal = false) OR s.date >= (SELECT date FROM current_statement))	--   and never returned and not internal or returned on future statements
			AND t.gl_account_id = (SELECT gl_account_id FROM current_statement)	--   and for this bank account
			AND (t.amount <> 0 OR t.paycheck_amount <> 0)							--   and has an amount
		   )
        OR (
			t.date > (SELECT date FROM current_statement)							--Future transaction
			AND s.date <= (SELECT date FROM current_statement)	                    --   and returned on this or prior statement
			AND t.gl_account_id = (SELECT gl_account_id FROM current_statement)	    --   and for this bank account
			AND (t.amount <> 0 OR t.paycheck_amount <> 0)							--   and has an amount
            )
	GROUP BY t.ledger_type, t.ledger, t.id, t.reference_number, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
	ORDER BY t.date
)
SELECT s.id AS statement_id, s.gl_account_id AS bank_gl_account_id, s.date AS statement_date, 
	start_balance, end_balance, debits, credits,
	debits_returned, credits_returned, debits_returned_future, credits_returned_future, debits_outstanding, credits_outstanding, debits_internal, credits_internal,
	adjusted_bank_balance, s.computer_balance, ABS(adjusted_bank_balance - s.computer_balance) AS difference,
	t.ledger_type, t.ledger, t.id, t.reference_number, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
FROM current_statement AS s 
LEFT JOIN transactions AS t ON true,
LATERAL (SELECT COALESCE(end_balance, 0)
		- COALESCE(debits_outstanding, 0) + COALESCE(credits_outstanding, 0)
		+ COALESCE(debits_returned_future, 0) - COALESCE(credits_returned_future, 0) AS adjusted_bank_balance) ab
ORDER BY t.date, t.ledger, t.id
$BODY$;
            ");
        }

        /// <summary>
        /// Down is empty, so rolling back this migration leaves the functions in the form Up
        /// created.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
