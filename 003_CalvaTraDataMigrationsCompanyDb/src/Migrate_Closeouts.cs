/*
 * Moves bank-side postings out of closeout transactions into ledger_bank_transactions, keeps that
 * table in step with triggers, and makes the ledger detail functions read it. Up first backfills
 * the table from existing entries in ledgers 3–7 and from every paycheck, then deletes the
 * closeout rows whose accounts it has captured. It then defines two bank-account resolvers, a
 * trigger function that calls them to upsert or delete one bank row per source row, and the
 * triggers on five ledger tables and paycheck. Last, it replaces the detail functions so their
 * results include bank rows. Down drops the triggers, the trigger function, the resolvers and the
 * consolidated overloads.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System.Linq;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210408152527_Migrate_Closeouts")]
    public partial class Migrate_Closeouts : Migration
    {
        /// <summary>
        /// Statement order matters. The backfill runs before the triggers exist, so existing rows
        /// are copied once by the migration and not again by the trigger. The resolvers are created
        /// before the trigger function that calls them.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
			// A closeout row has vendor_id '*' and an id ending in 9. The running sum per ledger,
			// taken in descending id order, numbers the closeouts. Each closeout and the lower-id
			// rows after it share a period label, and FIRST_VALUE gives that period the closeout's
			// account. Example for ledger 3 with ids 120, 119 (closeout), 115, 109 (closeout),
			// 104: 120 gets period 3-0 and no account, so it is not inserted; 115 takes 119's
			// account; 104 takes 109's. GROUP BY collapses detail lines to one negated total per
			// transaction. Each detail delete runs before its header delete because it finds its
			// ids through the header table.
			migrationBuilder.Sql(@"
WITH details AS (
	SELECT *, ledger::text || '-' || (SUM(CASE WHEN vendor_id = '*' AND RIGHT(id::text, 1) = '9' THEN 1 ELSE 0 END) OVER (PARTITION BY ledger ORDER BY id DESC))::text as period,
		CASE WHEN vendor_id = '*' AND RIGHT(id::text, 1) = '9' THEN account_id END AS bank_account_id
	FROM gl_accounts_ledger_details(0, (SELECT id FROM gl_account ORDER BY id DESC LIMIT 1), '1900-01-01', '2999-12-31')
	WHERE ledger BETWEEN 3 AND 7
	ORDER BY id DESC
), bank_account_found AS (
	SELECT *,
		FIRST_VALUE(bank_account_id) OVER (PARTITION BY period ORDER BY id DESC) AS bank_account
	FROM details
	ORDER BY id DESC
), adjustment_entries AS (
	SELECT ledger, id, date, vendor_id, bank_account, total_amount * -1 AS amount
	FROM bank_account_found
	WHERE vendor_id <> '*' OR RIGHT(id::text, 1) <> '9'
	GROUP BY ledger, id, date, vendor_id, bank_account, total_amount
	ORDER BY date, ledger, id
)
INSERT INTO ledger_bank_transactions(ledger, id, ledger_type, date, vendor_id, gl_account_id, amount, employee_id, paycheck_amount)
	SELECT ledger, id, 'L' AS ledger_type, date, vendor_id, bank_account, amount, '' AS employee_id, 0.00 AS paycheck_amount
	FROM adjustment_entries WHERE bank_account IS NOT NULL ORDER BY id;

DELETE FROM ledger_c_transaction_detail WHERE id IN (SELECT id FROM ledger_c_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_c_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
DELETE FROM ledger_d_transaction_detail WHERE id IN (SELECT id FROM ledger_d_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_d_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
DELETE FROM ledger_e_transaction_detail WHERE id IN (SELECT id FROM ledger_e_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_e_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
DELETE FROM ledger_f_transaction_detail WHERE id IN (SELECT id FROM ledger_f_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_f_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
DELETE FROM ledger_g_transaction_detail WHERE id IN (SELECT id FROM ledger_g_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_g_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
");

			// Picks one payroll-adjustment line per paycheck month from ledger_a. A line whose
			// amount is the negated month check total is preferred. Otherwise a line on an account
			// with statement1type 'B' is used, with the lowest id breaking ties. Example: checks
			// for a month sum to 5000, so a line of -5000 wins. Each paycheck then gets one 'P'
			// row with amount 0.00 and the negated check as paycheck_amount. The account falls
			// back to the configured payroll cash account when the month has no match. The ON true
			// join attaches the single setup row to every paycheck.
			migrationBuilder.Sql(@"
WITH payroll_ledger AS (
	SELECT ap_ledger_gl_account_id AS ledger, payroll_cash_gl_account_id FROM system_setup WHERE id = '#' LIMIT 1
), month_totals AS (
	SELECT DATE_TRUNC('Month', date)::date AS month, SUM(check_amount) AS total_checks 
	FROM paycheck
	GROUP BY DATE_TRUNC('Month', date)::date
), posting AS (
	SELECT t.id, DATE_TRUNC('Month', t.date)::date AS month, d.account_id, d.amount, g.name, g.statement1type
	FROM ledger_a_transaction AS t
	LEFT JOIN ledger_a_transaction_detail AS d ON d.id = t.id
	LEFT JOIN gl_account AS g on g.id = d.account_id
	WHERE vendor_id = 'PAYROLL ADJUSTMENT'
	ORDER BY t.id, d.line_num
), bank_accounts AS (
	SELECT DISTINCT ON (mt.month) mt.*, p.id, p.account_id, p.name, p.amount
	FROM month_totals AS mt
	LEFT JOIN posting AS p ON p.month = mt.month 
		AND (mt.total_checks * -1 = p.amount 
			 OR (mt.total_checks * -1 <> p.amount AND p.statement1type = 'B'))
	ORDER BY mt.month, (mt.total_checks * -1 = p.amount) DESC NULLS LAST, p.id
)
INSERT INTO ledger_bank_transactions(ledger, id, ledger_type, date, vendor_id, gl_account_id, amount, employee_id, paycheck_amount)
	SELECT l.ledger, p.id, 'P' AS ledger_type, p.date, '' AS vendor_id, 
		COALESCE(account_id, payroll_cash_gl_account_id) AS gl_account_id, 
		0.00 AS amount, p.employee_id, p.check_amount * -1 AS paycheck_amount 
	FROM paycheck AS p
	LEFT JOIN bank_accounts AS a ON a.month = DATE_TRUNC('Month', p.date)
	LEFT JOIN payroll_ledger AS l ON true
");

			// Returns the bank account for a ledger 3–7 transaction. It uses the account of the
			// latest 'L' row for the same ledger in the same calendar month, which is how the
			// accounts captured from closeouts carry forward. If there is none, it uses the
			// configured bank1–bank5 account. A ledger number outside 3–7 matches no bank_accounts
			// row and yields NULL.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION resolve_bank_account(
	ledger_num bigint,
	trans_date date)
    RETURNS bigint
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
AS $BODY$
WITH bank_accounts AS (
	SELECT 3 AS ledger, 'ledger_c_transaction' AS tbl, bank1gl_account_id AS account_id FROM system_setup WHERE id = '#' UNION
	SELECT 4 AS ledger, 'ledger_d_transaction' AS tbl, bank2gl_account_id AS account_id FROM system_setup WHERE id = '#' UNION
	SELECT 5 AS ledger, 'ledger_e_transaction' AS tbl, bank3gl_account_id AS account_id FROM system_setup WHERE id = '#' UNION
	SELECT 6 AS ledger, 'ledger_f_transaction' AS tbl, bank4gl_account_id AS account_id FROM system_setup WHERE id = '#' UNION
	SELECT 7 AS ledger, 'ledger_g_transaction' AS tbl, bank5gl_account_id AS account_id FROM system_setup WHERE id = '#'
), account_used_prior AS (
	SELECT ledger, gl_account_id AS account_id
	FROM ledger_bank_transactions 
	WHERE ledger = ledger_num
		AND DATE_TRUNC('MONTH', date) = DATE_TRUNC('MONTH', trans_date)
		AND ledger_type = 'L'
	ORDER BY date DESC, id DESC
	LIMIT 1
), account_resolved AS (
	SELECT bank_accounts.*, COALESCE(ot.account_id, bank_accounts.account_id) AS calculated_account_id
	FROM bank_accounts
	LEFT JOIN (SELECT * FROM account_used_prior) AS ot ON ot.ledger = bank_accounts.ledger
	ORDER BY ledger
)
SELECT calculated_account_id
FROM account_resolved
WHERE ledger = ledger_num
LIMIT 1
$BODY$;");

			// Returns at most one (ledger, account) pair for a paycheck date. Priority 1 takes the
			// latest 'P' row already stored for that month, so the account chosen during the
			// backfill keeps being used. Priority 2 falls back to the payroll ledger and cash
			// account in the setup row. If neither exists, the result is empty.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION resolve_bank_account_for_payroll(
	trans_date date)
    RETURNS TABLE(ledger integer, account_id bigint)
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
AS $BODY$
SELECT ledger, account_id
FROM (
	--account info from prior paychecks
	SELECT 1 AS priority, date, ledger, gl_account_id AS account_id
	FROM ledger_bank_transactions 
	WHERE DATE_TRUNC('MONTH', date) = DATE_TRUNC('MONTH', trans_date)
		AND ledger_type = 'P'
	
	UNION ALL
	
	--currently configured account info for payroll
	SELECT 2 AS priority, trans_date AS date, ap_ledger_gl_account_id::int AS ledger, payroll_cash_gl_account_id AS account_id FROM system_setup WHERE id = '#' LIMIT 1
) AS dat
ORDER BY priority, date DESC
LIMIT 1
$BODY$;
");

			// One function serves all six tables. TG_TABLE_NAME picks the ledger number and
			// whether the row is type 'L' or 'P'. Columns that only some tables have are read by
			// name through row_to_json, so each table's column set can differ. Amounts are
			// negated, and a missing amount counts as 0. Example: a ledger 5 transaction with
			// total 250 stores amount -250 and paycheck_amount 0.00. Insert and update both upsert
			// on the primary key, keyed by ledger, id and type. Delete removes the matching row.
			// The return value of an AFTER row trigger is ignored.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION adjust_ledger_bank_balance()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
DECLARE ledger_num integer = 
	CASE TG_TABLE_NAME
		WHEN 'ledger_c_transaction' THEN 3
		WHEN 'ledger_d_transaction' THEN 4
		WHEN 'ledger_e_transaction' THEN 5
		WHEN 'ledger_f_transaction' THEN 6
		WHEN 'ledger_g_transaction' THEN 7
		WHEN 'paycheck' THEN (SELECT ledger FROM resolve_bank_account_for_payroll(NEW.date))
	END;
DECLARE act_id bigint = CASE TG_TABLE_NAME WHEN 'paycheck' THEN (SELECT account_id FROM resolve_bank_account_for_payroll(NEW.date) LIMIT 1) ELSE (SELECT resolve_bank_account(ledger_num, NEW.date)) END;
DECLARE ven_id text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN '' ELSE row_to_json(NEW) ->> 'vendor_id' END;
DECLARE led_tp text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN 'P' ELSE 'L' END;
DECLARE emp_id text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN row_to_json(NEW) ->> 'employee_id' ELSE '' END;
DECLARE tot_amt numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN 0.00 ELSE COALESCE((row_to_json(NEW) ->> 'total_amount')::numeric, 0) * -1 END;
DECLARE pay_amt numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN COALESCE((row_to_json(NEW) ->> 'check_amount')::numeric, 0) * -1 ELSE 0.00 END;
BEGIN
	IF (TG_OP = 'DELETE') THEN
		DELETE FROM ledger_bank_transactions
		WHERE ledger_bank_transactions.ledger = ledger_num 
				AND ledger_bank_transactions.id = OLD.id
				AND ledger_bank_transactions.ledger_type = led_tp;
	ELSE
		INSERT INTO ledger_bank_transactions(ledger, id, date, vendor_id, gl_account_id, amount, ledger_type, employee_id, paycheck_amount)
		VALUES (
			ledger_num,
			NEW.id,
			NEW.date, 
			ven_id,
			act_id,
			tot_amt,
			led_tp,
			emp_id,
			pay_amt
		)
		ON CONFLICT ON CONSTRAINT pk_ledger_bank_transactions 
		DO 
		   UPDATE SET 
				date = NEW.date,
				vendor_id = ven_id,
				gl_account_id = act_id,
				amount = tot_amt,
				employee_id = emp_id,
				paycheck_amount = pay_amt
		   WHERE ledger_bank_transactions.ledger = ledger_num 
				AND ledger_bank_transactions.id = NEW.id
				AND ledger_bank_transactions.ledger_type = led_tp;
	END IF;
	RETURN NEW;
END;
$BODY$;
");

			// From here on, each insert, update or delete on these tables is mirrored in
			// ledger_bank_transactions, one row at a time. Rows that existed before were loaded by
			// the backfill above.
			migrationBuilder.Sql(@"
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_c_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();
  
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_d_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();
  
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_e_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();
  
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_f_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();
  
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_g_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();

CREATE TRIGGER update_bank_account_balance
    AFTER INSERT OR UPDATE OR DELETE
    ON paycheck
    FOR EACH ROW
    EXECUTE PROCEDURE adjust_ledger_bank_balance();
");

// The four-argument form passes one date range as both the balance-sheet range and the
// profit-and-loss range. The first statement block called this function before this replacement,
// so it read the definition already in place.
migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_ledger_details(
	start_gl_id bigint,
	end_gl_id bigint,
	start_date date,
	end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED
    ROWS 1000

AS $BODY$
SELECT * FROM gl_accounts_ledger_details(start_gl_id, end_gl_id, start_date, end_date, start_date, end_date);
$BODY$;
");

// Unions detail lines from ledgers 1–7 with the rows of ledger_bank_transactions, skipping zero
// amounts and accounts outside the id range. Accounts below the sale start account are filtered by
// the balance-sheet dates; the others by the profit-and-loss dates. Bank rows always use the
// balance-sheet dates, carry a vendor prefixed with '*-', and report amount as total_amount.
// Payroll 'P' rows always store amount 0.00, so they never pass the amount filter here.
migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_ledger_details(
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
WITH sale_gl AS (
	SELECT sale_start_gl_account_id AS id
	FROM system_setup 
	WHERE id LIKE '#%'
)
	SELECT 1 AS ledger, ledger_a_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_a_transaction_detail
	JOIN ledger_a_transaction ON ledger_a_transaction.id = ledger_a_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 2 AS ledger, ledger_b_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_b_transaction_detail
	JOIN ledger_b_transaction ON ledger_b_transaction.id = ledger_b_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 3 AS ledger, ledger_c_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_c_transaction_detail
	JOIN ledger_c_transaction ON ledger_c_transaction.id = ledger_c_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 4 AS ledger, ledger_d_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_d_transaction_detail
	JOIN ledger_d_transaction ON ledger_d_transaction.id = ledger_d_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 5 AS ledger, ledger_e_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_e_transaction_detail
	JOIN ledger_e_transaction ON ledger_e_transaction.id = ledger_e_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 6 AS ledger, ledger_f_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_f_transaction_detail
	JOIN ledger_f_transaction ON ledger_f_transaction.id = ledger_f_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 7 AS ledger, ledger_g_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_g_transaction_detail
	JOIN ledger_g_transaction ON ledger_g_transaction.id = ledger_g_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT ledger, id, date, '*-' || vendor_id AS vendor_id, amount AS total_amount, gl_account_id AS account_id, amount, '' AS remark
	FROM ledger_bank_transactions
	WHERE amount <> 0 AND gl_account_id BETWEEN start_gl_id AND end_gl_id
		AND date BETWEEN bal_sheet_start_date AND bal_sheet_end_date
$BODY$;
");

// Each detail comes back once as-is, and again with account_id % department_multiplier if it lies past
// department_multiplier and its remainder is at or above the sale start. Example: with multiplier
// 1000 and sale start 400, account 3450 also appears as 450. Totals over both sets count those
// lines twice.
migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_ledger_details_w_consolidated(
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

// Same single-range delegation as the four-argument detail function, routed through the
// consolidating six-argument form.
migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_ledger_details_w_consolidated(
	start_gl_id bigint,
	end_gl_id bigint,
	start_date date,
	end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
SELECT * FROM gl_accounts_ledger_details_w_consolidated(start_gl_id, end_gl_id, start_date, end_date, start_date, end_date);
$BODY$;
");
		}

        /// <summary>
        /// Triggers are dropped before adjust_ledger_bank_balance because they depend on it. The
        /// resolvers that it calls are dropped after it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
			// Both overloads share a name, so each DROP gives the argument types to select one.
			migrationBuilder.Sql("DROP FUNCTION public.gl_accounts_ledger_details_w_consolidated(bigint, bigint, date, date);");
			migrationBuilder.Sql("DROP FUNCTION public.gl_accounts_ledger_details_w_consolidated(bigint, bigint, date, date, date, date);");

			// Each of the six tables created in Up carries a trigger of the same name, so each
			// drop names its table.
			migrationBuilder.Sql(@"
				DROP TRIGGER update_bank_account_balance ON paycheck;
				DROP TRIGGER update_bank_account_balance ON ledger_g_transaction;
				DROP TRIGGER update_bank_account_balance ON ledger_f_transaction;
				DROP TRIGGER update_bank_account_balance ON ledger_e_transaction;
				DROP TRIGGER update_bank_account_balance ON ledger_d_transaction;
				DROP TRIGGER update_bank_account_balance ON ledger_c_transaction;
			");

			migrationBuilder.Sql("DROP FUNCTION public.adjust_ledger_bank_balance();");

			// The resolvers are dropped last, once nothing invokes them.
			migrationBuilder.Sql("DROP FUNCTION resolve_bank_account_for_payroll(date)");
			migrationBuilder.Sql("DROP FUNCTION resolve_bank_account(bigint, date)");
		}
    }
}
