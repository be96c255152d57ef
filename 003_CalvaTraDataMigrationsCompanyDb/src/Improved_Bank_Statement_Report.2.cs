using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
	[DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
	[Migration("20210415204727_Improved_Bank_Statement_Report")]
	public partial class Improved_Bank_Statement_Report : Migration
	{
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// The report opens with one row dated 1753-01-01 with id 0, then lists the
			// transactions; BETWEEN includes both end dates. Same-day rows are totalled in order
			// of Type descending, then Id, so ties always fall the same way. The ids and dates
			// and opening balance reach the query through USING as $1 to $5, not as spliced text.
			string RAWSQL = 
				@"CREATE OR REPLACE FUNCTION ""GetTransactionsForBankStatement""(""pClientId"" integer, ""pBankId"" integer, ""pStartDate"" timestamp, ""pEndDate"" timestamp)
				RETURNS TABLE(""TransactionDate"" timestamp, ""TransactionId"" integer, ""Type"" integer, ""Description"" varchar, ""Amount"" varchar, ""RunningTotal"" varchar) 
				LANGUAGE 'plpgsql'

				AS $BODY$
				DECLARE
				    ""dbOpeningBalance"" decimal;
					vSQL varchar;
				BEGIN
					-- get the opening balance
				    SELECT ""OpeningBalance"" INTO ""dbOpeningBalance""
				    FROM ""Banks"" ""b""
				    WHERE ""b"".""Id"" = ""pBankId"";

				    -- now return the opening balance
				 RETURN QUERY
				     SELECT
				         '1753-01-01'::timestamp AS ""TransactionDate"",
				         0 AS ""TransactionId"",
				         0 AS ""Type"",
				         'Opening Balance' AS ""Description"",
				         '' AS ""Amount"",
				         ""dbOpeningBalance""::varchar AS ""RunningTotal"";

				 -- now get all transactions between the specified dates
				 vSql := 'SELECT 
				     	""Date"" ,
				        ""Id"" ,
				        ""Type"" ,
				     	""Description"" ,
				        ""Amount""::varchar ,
				     	""RunningTotal""
				    FROM (SELECT ""Date"", ""Id"", ""Type"", ""Description"", ""Amount"",
				     	$5 + SUM(""Amount"") OVER (PARTITION BY ""BankId"" ORDER BY ""Date"", ""Type"" DESC, ""Id"") || '''' AS ""RunningTotal""
				    FROM ""BankTransactions""
				 	WHERE ""ClientId"" = $1 
						  AND ""BankId"" = $2 
						  AND ""Date"" <= $4) ""t""
				 	WHERE ""Date"" BETWEEN $3 AND $4';

				RETURN QUERY EXECUTE vSql USING ""pClientId"", ""pBankId"", ""pStartDate"", ""pEndDate"", ""dbOpeningBalance"";
					 
				END;
				$BODY$;";

			// CREATE OR REPLACE lets this run over an existing function of the same signature.
			migrationBuilder.Sql(RAWSQL);
		}
	}
}
