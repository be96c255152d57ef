/*
 * Replaces a set of PostgreSQL reporting functions by sending raw SQL through the migration
 * builder. A six-argument ledger detail function gathers posted lines from seven ledger tables and
 * bank transactions. A consolidated variant calls it and adds a copy of department-coded rows
 * under their base account. Four-argument overloads of both forward one date range as both the
 * balance-sheet range and the profit-and-loss range. A name-splitting function breaks a display
 * name into title, first, middle, last and suffix.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230203214529_Improve_GL_Details_and_Resolve_Names_Functions")]
    public partial class Improve_GL_Details_and_Resolve_Names_Functions : Migration
    {
        /// <summary>
        /// Steps run in order: each six-argument function is created before the four-argument
        /// overload that calls it. PostgreSQL checks SQL-language function bodies when they are
        /// created by default, so reversing that order can make the create fail.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {

            // CREATE OR REPLACE cannot change an existing function's result columns, so the old
            // definition is dropped first; IF EXISTS lets this run on a database that never had
            // it.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.gl_accounts_ledger_details(bigint, bigint, date, date, date, date);");
            // Each ledger table's detail rows are joined to their header by id and tagged with
            // ledger numbers 1 to 7. A row is kept when its account lies in the inclusive range
            // and it has a nonzero amount or a nonempty remark. Accounts below the sales start
            // account are filtered on the balance-sheet dates and all others on the
            // profit-and-loss dates. The sale_gl subquery must yield at most one row; if it yields
            // none, the comparison is NULL and the profit-and-loss range applies. Bank rows use
            // only the balance-sheet dates, get a '*-' vendor prefix and line number 0, and have
            // their id multiplied by 10 when ledger_type is 'L'.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details(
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

WITH sale_gl AS (
    SELECT sale_start_gl_account_id AS id
    FROM system_setup 
    WHERE id LIKE '#%'
)
    SELECT 1 AS ledger, ledger_a_transaction.id, date, vendor_id, total_amount, line_num, account_id, amount, remark
    FROM ledger_a_transaction_detail
    JOIN ledger_a_transaction ON ledger_a_transaction.id = ledger_a_transaction_detail.id
    WHERE account_id BETWEEN start_gl_id AND end_gl_id
        AND (amount <> 0 OR LENGTH(remark) > 0)
        AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
    SELECT 2 AS ledger, ledger_b_transaction.id, date, vendor_id, total_amount, line_num, account_id, amount, remark
    FROM ledger_b_transaction_detail
    JOIN ledger_b_transaction ON ledger_b_transaction.id = ledger_b_transaction_detail.id
    WHERE account_id BETWEEN start_gl_id AND end_gl_id
        AND (amount <> 0 OR LENGTH(remark) > 0)
        AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
    SELECT 3 AS ledger, ledger_c_transaction.id, date, vendor_id, total_amount, line_num, account_id, amount, remark
    FROM ledger_c_transaction_detail
    JOIN ledger_c_transaction ON ledger_c_transaction.id = ledger_c_transaction_detail.id
    WHERE account_id BETWEEN start_gl_id AND end_gl_id
        AND (amount <> 0 OR LENGTH(remark) > 0)
        AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
    SELECT 4 AS ledger, ledger_d_transaction.id, date, vendor_id, total_amount, line_num, account_id, amount, remark
    FROM ledger_d_transaction_detail
    JOIN ledger_d_transaction ON ledger_d_transaction.id = ledger_d_transaction_detail.id
    WHERE account_id BETWEEN start_gl_id AND end_gl_id
        AND (amount <> 0 OR LENGTH(remark) > 0)
        AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
    SELECT 5 AS ledger, ledger_e_transaction.id, date, vendor_id, total_amount, line_num, account_id, amount, remark
    FROM ledger_e_transaction_detail
    JOIN ledger_e_transaction ON ledger_e_transaction.id = ledger_e_transaction_detail.id
    WHERE account_id BETWEEN start_gl_id AND end_gl_id
        AND (amount <> 0 OR LENGTH(remark) > 0)
        AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
    SELECT 6 AS ledger, ledger_f_transaction.id, date, vendor_id, total_amount, line_num, account_id, amount, remark
    FROM ledger_f_transaction_detail
    JOIN ledger_f_transaction ON ledger_f_transaction.id = ledger_f_transaction_detail.id
    WHERE account_id BETWEEN start_gl_id AND end_gl_id
        AND (amount <> 0 OR LENGTH(remark) > 0)
        AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
    SELECT 7 AS ledger, ledger_g_transaction.id, date, vendor_id, total_amount, line_num, account_id, amount, remark
    FROM ledger_g_transaction_detail
    JOIN ledger_g_transaction ON ledger_g_transaction.id = ledger_g_transaction_detail.id
    WHERE account_id BETWEEN start_gl_id AND end_gl_id
        AND (amount <> 0 OR LENGTH(remark) > 0)
        AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
    SELECT ledger, (CASE WHEN ledger_type = 'L' THEN id * 10 ELSE id END)::bigint AS id, date, '*-' || vendor_id AS vendor_id, amount AS total_amount, 0, gl_account_id AS account_id, amount, '' AS remark
    FROM ledger_bank_transactions
    WHERE amount <> 0 AND gl_account_id BETWEEN start_gl_id AND end_gl_id
        AND date BETWEEN bal_sheet_start_date AND bal_sheet_end_date
$BODY$;
            ");


            // The four-date-argument overload is dropped separately, because a DROP FUNCTION
            // statement names one argument list.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.gl_accounts_ledger_details(bigint, bigint, date, date);");
            // Passing start_date and end_date twice makes balance-sheet and profit-and-loss
            // accounts share one period.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details(
    start_gl_id bigint,
    end_gl_id bigint,
    start_date date,
    end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, line_num bigint, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$

SELECT * FROM gl_accounts_ledger_details(start_gl_id, end_gl_id, start_date, end_date, start_date, end_date);
$BODY$;
            ");

            // Dropped before recreation for the same return-type reason as the plain detail
            // function.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.gl_accounts_ledger_details_w_consolidated(bigint, bigint, date, date, date, date);");

            // The department multiplier comes from the system_setup row whose id is '#'. A
            // multiplier that is NULL or not positive falls back to MAX(gl_account.id) + 1. Rows
            // whose account exceeds the multiplier and whose remainder is at least the sales start
            // account are returned twice: once unchanged and once under the remainder. For
            // example, with multiplier 100000 and sales start 40000, account 2040100 also appears
            // as 40100, while 2010100 (remainder 10100) appears once. The account range applies
            // before the remainder is taken, so the consolidated account can lie outside
            // start_gl_id..end_gl_id.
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
    FROM gl_accounts_ledger_details(start_gl_id, end_gl_id, bal_sheet_start_date, bal_sheet_end_date, pl_start_date, pl_end_date)
), consolidated AS (
    SELECT ledger, id, date, vendor_id, total_amount, line_num, account_id % (SELECT department_multiplier FROM setup) AS account_id, amount, remark
    FROM details
    WHERE account_id > (SELECT department_multiplier FROM setup) 
        AND account_id % (SELECT department_multiplier FROM setup) >= (SELECT sale_start_gl_account_id FROM setup)
)
SELECT * FROM details
UNION ALL 
SELECT * FROM consolidated
$BODY$;
            ");

            // Dropped separately, like the other four-argument overload.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.gl_accounts_ledger_details_w_consolidated(bigint, bigint, date, date);");
            // Forwards one date range to both ranges of the six-argument consolidated function.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details_w_consolidated(
    start_gl_id bigint,
    end_gl_id bigint,
    start_date date,
    end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, line_num bigint, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$

SELECT * FROM gl_accounts_ledger_details_w_consolidated(start_gl_id, end_gl_id, start_date, end_date, start_date, end_date);
$BODY$;
            ");

            // The input is normalised by resolve_name and then split on runs of whitespace. STRICT
            // means a NULL name returns no row. is_company is true when the raw name contains no
            // comma. Title and suffix are found by taking the leading run of letters or commas in
            // the first and last part, uppercased, and checking it against fixed lists, so "Dr."
            // counts as DR. The middle slice is worked out on one-based array slices. For example,
            // [Mr, John, Paul, Smith, Jr] has len 5 with both a title and a suffix, so parts[3:]
            // is [Paul, Smith, Jr] and [:1] leaves Paul. [John, Smith] gives an empty slice, and
            // the empty middle becomes NULL. full rejoins the parts with single spaces.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.resolve_names(
    name text)
    RETURNS TABLE(title text, first text, middle text, last text, suffix text, full text, is_company boolean) 
    LANGUAGE 'plpgsql'
    COST 100
    IMMUTABLE STRICT PARALLEL SAFE 
    ROWS 1000

AS $BODY$


DECLARE parts text[] := regexp_split_to_array(resolve_name(name), E'\\s+');
DECLARE len int := array_length(parts, 1);
DECLARE is_company bool := POSITION(',' IN name) < 1;
DECLARE hasTitle bool := UPPER(substring(parts[1] from E'[A-Z,a-z]*')) IN ('M/MR', 'MR', 'MRS', 'MS', 'MISS', 'SGT', 'THE', 'PASTOR', 'REV', 'BRO', 'BROTHER', 'OR', 'CPT', 'MIN', 'MAJOR', 'SSG', 'FOR', 'DR', 'DOCTOR', 'ATT', 'ATTN', 'ATTENTION', 'AND');
DECLARE hasSuffix bool := UPPER(substring(parts[len] from E'[A-Z,a-z]*')) IN ('SR', 'JR', 'I', 'II', 'III', 'IV', 'V', 'VI');
DECLARE title text := CASE WHEN hasTitle THEN parts[1] END;
DECLARE first text := CASE WHEN hasTitle THEN parts[2] ELSE parts[1] END;
DECLARE middle text := ARRAY_TO_STRING(                                             --Start with parts array,
            (parts[CASE WHEN hasTitle THEN 3 ELSE 2 END:])                          --skip over first name and title,
            [:CASE WHEN hasTitle AND hasSuffix THEN len - 4 ELSE                    --trim off suffix and last name
                CASE WHEN hasTitle OR hasSuffix THEN len - 3 ELSE len - 2 END END]  --and account for extra length if has title
        , ' ');                                                                     --join the middle parts together
DECLARE last text := CASE WHEN hasSuffix THEN parts[len - 1] ELSE parts[len] END;
DECLARE suffix text := CASE WHEN hasSuffix THEN parts[len] END;

BEGIN

    RETURN QUERY
    SELECT 
        title, first, CASE WHEN middle <> '' THEN middle END AS middle, last, suffix,
        ARRAY_TO_STRING(parts, ' ') AS full,
        is_company;
END;
$BODY$;
            ");
        }
        /// <summary>
        /// Reverting runs no SQL, so the functions created by Up stay in the database unchanged.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
