/*
 * Installs three PostgreSQL SQL-language functions for general-ledger reporting, and removes them
 * again on rollback. gl_accounts_chart builds a chart of accounts for one of three statement
 * layouts. gl_accounts_ledger_details combines non-zero detail lines from seven ledger table
 * pairs, and a four-argument overload passes one date window through to it.
 * gl_accounts_out_of_balance compares each account's stored posted balance with the sum of its
 * ledger lines. It gets that sum by calling gl_accounts_ledger_details, so that function must
 * exist first, and Up creates it earlier.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200507133431_Add_GL_Report_Functions")]
    public partial class Add_GL_Report_Functions : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Builds the chart for statement 1, 2 or 3; any other number yields an empty statement
            // type for every account. Because the function is STRICT, a NULL statement number
            // returns no rows. Parents are found by walking down by id: an account with no
            // explicit parent takes the nearest earlier header of the matching kind. Levels 2 to 5
            // follow that parent link one step per self-join, so ancestors beyond the fifth are
            // not reported. The SUBSTRING casts raise an error if anything after a leading 'A' or
            // 'G' is not an integer. Ids below system_setup.sale_start_gl_account_id are
            // BalanceSheet, and the rest are ProfitLoss. If no setup row matches, the comparison
            // is NULL and every account falls to ProfitLoss; if more than one matches, the scalar
            // subquery fails. sort_order numbers the rows in the order returned: by grouped-to
            // account (or own id when ungrouped), then by own id.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_chart(
	statement_number integer)
    RETURNS TABLE(id bigint, name text, statement_type text, form_feed text, char1 text, char2 text, sub_of_level1 bigint, sub_of_level2 bigint, sub_of_level3 bigint, sub_of_level4 bigint, sub_of_level5 bigint, group_main bigint, group_head bigint, group_subhead bigint, group_to_account bigint, financial_statement_type text, account_type text, indent_level integer, sort_order bigint) 
    LANGUAGE 'sql'

    COST 100
    STABLE STRICT 
    ROWS 1000
    
AS $BODY$
WITH sale_gl AS (
	SELECT sale_start_gl_account_id AS id
	FROM system_setup 
	WHERE id LIKE '#%'
), gls AS (
	SELECT id, name, statement_type, CASE WHEN LEFT(statement_type, 1) = 'M' THEN 'Y' ELSE 'N' END AS form_feed,
		LEFT(statement_type, 1) AS char1,
		CASE WHEN LEFT(statement_type, 1) <> 'A' THEN SUBSTRING(statement_type, 2, 1) ELSE '' END AS char2
	FROM (
		SELECT id, name, 
			CASE WHEN statement_number = 1 THEN statement1type ELSE
				CASE WHEN statement_number = 2 THEN statement2type ELSE
					CASE WHEN statement_number = 3 THEN statement3type ELSE '' END
				END
			END AS statement_type
		FROM gl_account
	) AS t
	ORDER BY id
), headers AS (
	SELECT id, name, 
		CASE WHEN char1 = 'N' THEN 'M' ELSE					 --Change N's to M's for comparison purposes
			CASE WHEN char1 = 'I' THEN 'H' ELSE char1 END 	 --Change I's to H's for comparison purposes
		END AS char1,
		char2,
		CASE WHEN char1 IN ('M', 'N') AND char2 = 'A' THEN 'Asset' ELSE
			CASE WHEN char1 IN ('M', 'N') AND char2 = 'L' THEN 'Liability' ELSE
				CASE WHEN char1 IN ('M', 'N') AND char2 = 'S' THEN 'Income' ELSE
					CASE WHEN char1 = 'H' AND char2 = 'O' THEN 'Other Income' ELSE
						CASE WHEN char1 = 'H' AND char2 = 'E' THEN 'Expense' ELSE 
							CASE WHEN char1 = 'T' THEN 'Total' ELSE '' END
						END
					END
				END
			END
		END AS account_type
	FROM gls 
	WHERE char1 IN ('I', 'M', 'N', 'H', 'T') OR statement_type = 'S'
	ORDER BY id
), parsed_sub_of AS (
	SELECT *,
		CASE WHEN char1 = 'A' AND LENGTH(statement_type) > 1 THEN
			SUBSTRING(statement_type, 2, 127)::bigint
		ELSE
			CASE WHEN char1 = 'G' AND LENGTH(statement_type) > 1 THEN
				SUBSTRING(statement_type, 2, 127)::bigint
			ELSE
				CASE WHEN char1 IN ('M', 'N') THEN 0 ELSE NULL END
			END
		END AS sub_of_level1
	FROM gls
	ORDER BY id
), level1 AS (
	SELECT id, name, statement_type, form_feed, char1, char2,
		COALESCE(COALESCE(sub_of_level1,
 			(SELECT id 
			  FROM headers 
			  WHERE id < parsed_sub_of.id 
					AND char1 = CASE WHEN parsed_sub_of.char1 = 'S' THEN 'H' ELSE 		--Find parent header for sub account
								CASE WHEN parsed_sub_of.char1 = 'H' OR parsed_sub_of.statement_type = 'TI' THEN 'M' ELSE char1 END END --Find parent main for header account
			  ORDER BY id DESC 
			  LIMIT 1)), 0) AS sub_of_level1
	FROM parsed_sub_of
), level2 AS (
	SELECT level1.id, level1.name, level1.statement_type, level1.form_feed, level1.char1, level1.char2, level1.sub_of_level1, level2.sub_of_level1 AS sub_of_level2
	FROM level1
	LEFT JOIN level1 AS level2 ON level1.sub_of_level1 = level2.id
	GROUP BY level1.id, level1.name, level1.statement_type, level1.form_feed, level1.char1, level1.char2, level1.sub_of_level1, level2.sub_of_level1
), level3 AS (
	SELECT level2.id, level2.name, level2.statement_type, level2.form_feed, level2.char1, level2.char2, level2.sub_of_level1, level2.sub_of_level2, level3.sub_of_level1 AS sub_of_level3
	FROM level2
	LEFT JOIN level2 AS level3 ON level2.sub_of_level2 = level3.id
	GROUP BY level2.id, level2.name, level2.statement_type, level2.form_feed, level2.char1, level2.char2, level2.sub_of_level1, level2.sub_of_level2, level3.sub_of_level1
), level4 AS (
	SELECT level3.id, level3.name, level3.statement_type, level3.form_feed, level3.char1, level3.char2, level3.sub_of_level1, level3.sub_of_level2, level3.sub_of_level3, level4.sub_of_level1 AS sub_of_level4
	FROM level3
	LEFT JOIN level3 AS level4 ON level3.sub_of_level3 = level4.id
	GROUP BY level3.id, level3.name, level3.statement_type, level3.form_feed, level3.char1, level3.char2, level3.sub_of_level1, level3.sub_of_level2, level3.sub_of_level3, level4.sub_of_level1
), level5 AS (
	SELECT level4.id, level4.name, level4.statement_type, level4.form_feed, level4.char1, level4.char2, level4.sub_of_level1, level4.sub_of_level2, level4.sub_of_level3, level4.sub_of_level4, level5.sub_of_level1 AS sub_of_level5
	FROM level4
	LEFT JOIN level4 AS level5 ON level4.sub_of_level4 = level5.id
	GROUP BY level4.id, level4.name, level4.statement_type, level4.form_feed, level4.char1, level4.char2, level4.sub_of_level1, level4.sub_of_level2, level4.sub_of_level3, level4.sub_of_level4, level5.sub_of_level1
), account_groups AS (
	SELECT *,
		COALESCE((SELECT id 
		  FROM headers 
		  WHERE id <= level5.id  AND char1 = 'M'
		  ORDER BY id DESC 
		  LIMIT 1), id) AS group_main,
		CASE WHEN statement_type = 'TI' THEN id 
		ELSE
			(SELECT CASE WHEN char1 = 'H' THEN id ELSE NULL END AS id_resolved 	--Don't go back beyond previous main
			  FROM headers 
			  WHERE id <= level5.id  AND char1 IN ('M', 'H')
			  ORDER BY id DESC 
			  LIMIT 1)
		END AS group_head,
		(SELECT CASE WHEN char1 = 'S' THEN id ELSE NULL END AS id_resolved -- Don't go back beyond previous heading
		  FROM headers 
		  WHERE id <= level5.id  AND char1 IN ('H', 'S')
		  ORDER BY id DESC 
		  LIMIT 1) AS group_subhead,
		CASE WHEN char1 IN ('A', 'G') AND LENGTH(statement_type) > 1 THEN SUBSTRING(statement_type, 2, 127)::bigint ELSE NULL END AS group_to_account,
		CASE WHEN id < (SELECT id FROM sale_gl) THEN 'BalanceSheet' ELSE 'ProfitLoss' END AS financial_statement_type,
		CASE WHEN char1 = 'T' THEN 'Total' ELSE
			(SELECT account_type FROM headers WHERE id <= level5.id AND char1 IN ('M', 'H') AND account_type <> '' ORDER BY id DESC LIMIT 1)
		END AS account_type
	FROM level5
), ordered_indents AS (
	SELECT *, 
		CASE WHEN group_head IS NULL THEN CASE WHEN group_to_account IS NULL THEN 0 ELSE 1 END ELSE
			CASE WHEN group_head = id THEN 0 ELSE
				CASE WHEN group_subhead = id THEN 1 ELSE
					CASE WHEN COALESCE(group_subhead, group_to_account) IS NULL THEN 1 ELSE
						CASE WHEN group_subhead IS NOT NULL AND group_to_account IS NOT NULL THEN 3 ELSE 2 END
					END
				END
			END
		END AS indent_level,
		ROW_NUMBER() OVER (ORDER BY COALESCE(group_to_account, id), id) AS sort_order
	FROM account_groups
	ORDER BY COALESCE(group_to_account, id), id
)
SELECT * FROM ordered_indents
$BODY$;
            ");

            // Returns each non-zero detail line whose account falls between start_gl_id and
            // end_gl_id, both ends included. The ledger column holds 1 to 7 to show which table
            // pair the line came from. Each line is matched against one date window. Accounts
            // below the system_setup row's sale_start_gl_account_id use the balance-sheet window;
            // all others use the profit-and-loss window. If no setup row starts with '#', the CASE
            // condition is NULL and every account falls to the profit-and-loss window. More than
            // one such row makes the scalar subquery fail. A NULL bound in any BETWEEN excludes
            // the rows it tests. The function is not STRICT, so it then returns fewer or no rows
            // rather than NULL. There is no ORDER BY, so callers must sort if order matters. The
            // four-argument overload passes the same start and end date as both windows, which
            // makes the sale-start split irrelevant.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details(start_gl_id bigint, end_gl_id bigint, bal_sheet_start_date date, bal_sheet_end_date date, pl_start_date date, pl_end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
   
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
$BODY$;

CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details(start_gl_id bigint, end_gl_id bigint, start_date date, end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
   
AS $BODY$
	SELECT * FROM gl_accounts_ledger_details(start_gl_id, end_gl_id, start_date, end_date, start_date, end_date);
$BODY$;			
			");

            // posted_balance adds mtd_total, prior_month1 to prior_month28, prior_ytd and
            // prior2year. A NULL in any of them makes the whole sum NULL, and that sum is then
            // compared as 0. The calculated balance sums every ledger line from account 0 up to
            // the highest gl_account id. Both date windows are set to 1900-01-01 through
            // 2999-12-31, so every dated line counts whatever the account's statement side.
            // Accounts with no posted row or no ledger lines count as 0. Only accounts whose two
            // figures differ are returned, in id order. Example: posted 500 against ledger total
            // 480 is listed; no posted row and no ledger lines gives 0 against 0 and is omitted.
            // If gl_account is empty, the upper bound is NULL, so no ledger lines are summed.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_out_of_balance()
    RETURNS TABLE(id bigint, name text, post_date date, posted_balance numeric, balance numeric) 
    LANGUAGE 'sql'
   
AS $BODY$
WITH posted_balances AS (
	SELECT id, post_date, mtd_total + prior_month1 + prior_month2 + prior_month3 + prior_month4 + prior_month5 + prior_month6 + prior_month7 + prior_month8 + prior_month9 + prior_month10 + prior_month11 + prior_month12 + prior_month13 + prior_month14 + prior_month15 + prior_month16 + prior_month17 + prior_month18 + prior_month19 + prior_month20 + prior_month21 + prior_month22 + prior_month23 + prior_month24 + prior_month25 + prior_month26 + prior_month27 + prior_month28 + prior_ytd + prior2year AS posted_balance
	FROM gl_account_posted
), calculated_balances AS (
	SELECT account_id AS id, SUM(amount) AS balance
	FROM gl_accounts_ledger_details(0, (SELECT id FROM gl_account ORDER BY id DESC LIMIT 1), '1900-01-01', '2999-12-31', '1900-01-01', '2999-12-31')
	GROUP BY account_id
)
SELECT gl_account.id, name, post_date, posted_balance, balance
FROM gl_account
LEFT JOIN posted_balances ON posted_balances.id = gl_account.id
LEFT JOIN calculated_balances ON calculated_balances.id = gl_account.id
WHERE COALESCE(posted_balance, 0) <> COALESCE(balance, 0)
ORDER BY gl_account.id
$BODY$;
			");

        }
        
        /// <summary>
        /// Reverses Up by dropping all four function signatures, including the four-argument
        /// overload. IF EXISTS lets rollback succeed even when a function was never created or was
        /// already removed.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // PostgreSQL ignores the parameter name in DROP FUNCTION; the single integer type is
            // what picks this function.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.gl_accounts_chart(statement_number integer);");
            // The full list of six parameter types is needed because two functions share this
            // name. Naming only the function would not say which overload to drop.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.gl_accounts_ledger_details(start_gl_id bigint, end_gl_id bigint, bal_sheet_start_date date, bal_sheet_end_date date, pl_start_date date, pl_end_date date);");
            // Drops the four-argument overload, which delegates to the six-argument version. It is
            // identified by its bigint, bigint, date, date signature.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.gl_accounts_ledger_details(start_gl_id bigint, end_gl_id bigint, start_date date, end_date date);");
            // Empty parentheses match the function's lack of parameters. This function's body
            // calls gl_accounts_ledger_details.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.gl_accounts_out_of_balance();");
        }
    }
}
