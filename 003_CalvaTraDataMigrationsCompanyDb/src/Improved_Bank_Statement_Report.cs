/*
 * Adds an EF Core migration that redefines the PostgreSQL function
 * bank_statement_outstanding_transactions, which builds a reconciliation report for one bank
 * statement. The function loads the statement and a balance computed from its bank ledger up to
 * the statement date. It then gathers the statement's own transactions plus earlier ones on the
 * same account that were still open at that date. It returns one row per transaction, each
 * repeating the statement-wide totals. Up sends the whole definition in one SQL call, and Down is
 * empty.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <summary>
    /// These attributes tie the migration to CompanyDbContext and give its id, whose timestamp
    /// prefix sets where it runs among the other migrations.
    /// </summary>
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210415204727_Improved_Bank_Statement_Report")]
    public class Improved_Bank_Statement_Report : Migration
    {
        /// <summary>
        /// CREATE OR REPLACE lets this step run whether or not the function already exists.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            #region Update function bank_statement_outstanding_transactions
            // Each transaction's signed amount is amount plus paycheck_amount: -75 gives debit 75
            // and +40 gives credit 40. The id is shown divided by ten, so 123 becomes "12.3" and
            // 120 becomes "12". GROUP BY merges identical rows before the OVER() window totals are
            // taken. The LEFT JOIN ON true keeps a statement row when nothing matches, and
            // COALESCE then turns the missing totals into zero. For example, an end balance of
            // 1000 with outstanding debits 200, outstanding credits 50 and future-returned debits
            // 30 gives 1000 - 200 + 50 + 30 = 880.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION bank_statement_outstanding_transactions(
	statement_id bigint)
    RETURNS TABLE(statement_id bigint, bank_gl_account_id bigint, statement_date timestamp without time zone, start_balance numeric,  end_balance numeric, 
				  debits numeric, credits numeric, debits_returned numeric, credits_returned numeric, debits_returned_future numeric, credits_returned_future numeric, 
				  debits_outstanding numeric, credits_outstanding numeric, debits_internal numeric, credits_internal numeric, adjusted_bank_balance numeric, computer_balance numeric, difference numeric, 
				  ledger_type text, ledger int, id text, date date, contact_id text, contact_name text, debit numeric, credit numeric, is_internal bool, is_outstanding bool, is_returned_future bool) 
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
		t.ledger_type, t.ledger, i.id, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
	FROM ledger_bank_transactions AS t
	LEFT JOIN bank_statements AS s ON s.id = t.bank_statement_id
	LEFT JOIN vendor AS v ON v.id = t.vendor_id
	LEFT JOIN employee AS e ON e.id = t.employee_id,
		LATERAL (SELECT REPLACE((t.id::numeric / 10)::numeric(10,1)::text, '.0', '') AS id) i,
		LATERAL (SELECT COALESCE(COALESCE(v.id, e.id), '') AS contact_id) c_id,
		LATERAL (SELECT resolve_name(COALESCE(COALESCE(v.name, e.name), vendor_id || employee_id)) AS contact_name) c_name,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount < 0 THEN (t.paycheck_amount + t.amount) * -1 END AS debit) d,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount > 0 THEN (t.paycheck_amount + t.amount) END AS credit) c,
		LATERAL (SELECT CASE WHEN s.id IS NULL OR s.id <> (SELECT id FROM current_statement) THEN true ELSE false END AS is_outstanding) o,
		LATERAL (SELECT CASE WHEN s.id = (SELECT id FROM current_statement) AND t.date > s.date THEN true ELSE false END AS is_returned_future) f
	WHERE s.id = (SELECT id FROM current_statement)								--Current returned transactions
		OR (
			t.date <= (SELECT date FROM current_statement)						--Prior transaction
			AND ((s.id IS NULL AND t.is_internal = false) OR s.date >= (SELECT date FROM current_statement))	--   and never returned and not internal or returned on future statements
			AND t.gl_account_id = (SELECT gl_account_id FROM current_statement)	--   and for this bank account
			AND (t.amount <> 0 OR t.paycheck_amount <> 0)							--   and has an amount
		   )
	GROUP BY t.ledger_type, t.ledger, i.id, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
	ORDER BY t.date
)
SELECT s.id AS statement_id, s.gl_account_id AS bank_gl_account_id, s.date AS statement_date, 
	start_balance, end_balance, debits, credits,
	debits_returned, credits_returned, debits_returned_future, credits_returned_future, debits_outstanding, credits_outstanding, debits_internal, credits_internal,
	adjusted_bank_balance, s.computer_balance, ABS(adjusted_bank_balance - s.computer_balance) AS difference,
	t.ledger_type, t.ledger, t.id, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
FROM current_statement AS s 
LEFT JOIN transactions AS t ON true,
LATERAL (SELECT COALESCE(end_balance, 0)
		- COALESCE(debits_outstanding, 0) + COALESCE(credits_outstanding, 0)
		+ COALESCE(debits_returned_future, 0) - COALESCE(credits_returned_future, 0)
		- COALESCE(debits_internal, 0) + COALESCE(credits_internal, 0) AS adjusted_bank_balance) ab
ORDER BY t.date, t.ledger, t.id
$BODY$;
"
#endregion
            );
        }

        /// <summary>
        /// Nothing is undone here, so rolling back leaves the function as Up defined it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
