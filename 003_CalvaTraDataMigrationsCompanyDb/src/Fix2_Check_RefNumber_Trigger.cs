/*
 * Migration for the company database that redefines a PostgreSQL trigger function, which copies a
 * printed check number into the reference number of matching ledger bank transactions.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211008174644_Fix2_Check_RefNumber_Trigger")]
    public partial class Fix2_Check_RefNumber_Trigger : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // An id starting with 'P' matches ledger rows by check_id as is; any other id divides
            // check_id by ten, so '120' matches ledger id 12. Rows with either field empty change
            // nothing, and NEW is returned unchanged.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.set_ledger_bank_transaction_reference_number()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
DECLARE l_type text = CASE WHEN LEFT(NEW.id,1) = 'P' THEN 'P' ELSE 'L' END;
BEGIN
	IF ((TG_OP = 'INSERT' OR TG_OP = 'UPDATE') 
		AND NEW.printed_check_id0 <> ''
		AND NEW.check_id <> '') THEN
			UPDATE ledger_bank_transactions AS l
			SET reference_number = NEW.printed_check_id0
			WHERE l.ledger_type = l_type 
				AND l.date = NEW.date
				AND l.id = CASE WHEN l_type = 'P' THEN NEW.check_id::numeric ELSE NEW.check_id::numeric / 10 END;
	END IF;
	RETURN NEW;
END;
$BODY$;
",false);
        }

        /// <summary>
        /// Rolling back leaves the redefined function in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
