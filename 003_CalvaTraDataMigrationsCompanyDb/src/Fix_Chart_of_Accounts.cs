/*
 * Defines an EF Core migration for the company database that installs a PostgreSQL function,
 * gl_accounts_chart, which builds a chart-of-accounts listing. The function is parameterised by a
 * statement number. For each gl_account row it picks that statement's type code. From the code it
 * works out parent links up to five levels, grouping under main and header accounts, balance-sheet
 * versus profit-and-loss placement, account type, indent level and a print order. The migration
 * runs only raw SQL.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211208203559_Fix_Chart_of_Accounts")]
    public partial class Fix_Chart_of_Accounts : Migration
    {
        /// <summary>
        /// Applies the migration by issuing a single CREATE OR REPLACE FUNCTION, so rerunning it
        /// over an existing definition replaces the body. PostgreSQL refuses to change the RETURNS
        /// TABLE column list this way, so altering those columns needs a DROP FUNCTION first.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_chart(
	statement_number integer)
    RETURNS TABLE(id bigint, name text, statement_type text, form_feed text, char1 text, char2 text, sub_of_level1 bigint, sub_of_level2 bigint, sub_of_level3 bigint, sub_of_level4 bigint, sub_of_level5 bigint, group_main bigint, group_head bigint, group_subhead bigint, group_to_account bigint, financial_statement_type text, account_type text, indent_level integer, sort_order bigint) 
    LANGUAGE 'sql'
    COST 100
    STABLE STRICT PARALLEL UNSAFE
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
		  LIMIT 1), NULL) AS group_main,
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
        }

        /// <summary>
        /// Rolling back this migration performs no database change, so gl_accounts_chart stays as
        /// Up left it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
           
        }
    }
}
