/*
 * An EF Core migration that uses raw SQL to redefine a PostgreSQL trigger function, which copies a
 * check's printed number into the reference number of matching ledger bank transactions.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211008145031_Fix_Check_RefNumber_Trigger")]
    public partial class Fix_Check_RefNumber_Trigger : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The ledger type is 'P' when NEW.id starts with 'P' and 'L' otherwise; for 'L' the
            // match uses check_id divided by 10, so check_id '120' matches id 12. Because of
            // use_variable, a bare ledger_type means the local variable, so the column needs the l
            // alias.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.set_ledger_bank_transaction_reference_number()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
#variable_conflict use_variable
DECLARE ledger_type text = CASE WHEN LEFT(NEW.id,1) = 'P' THEN 'P' ELSE 'L' END;
BEGIN
	IF ((TG_OP = 'INSERT' OR TG_OP = 'UPDATE') 
		AND NEW.printed_check_id0 <> ''
		AND NEW.check_id <> '') THEN
			UPDATE ledger_bank_transactions AS l
			SET reference_number = NEW.printed_check_id0
			WHERE l.ledger_type = ledger_type 
				AND l.date = NEW.date
				AND l.id = CASE WHEN ledger_type = 'P' THEN NEW.check_id::numeric ELSE NEW.check_id::numeric / 10 END;
	END IF;
	RETURN NEW;
END;
$BODY$;
");
        }

        /// <summary>
        /// Down does nothing, so rolling back leaves this function definition in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
