/*
 * Migration that replaces the PostgreSQL function fn_getname, which returns the value of a JSON
 * object for a requested key and falls back to the keys DE and then EN.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Migration("20230120211515_Fix_Names_Function")]
    public partial class Fix_Names_Function : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Removes the existing (json, CHAR) signature so the function below is created fresh.
            migrationBuilder.Sql(@"DROP FUNCTION IF EXISTS public.fn_getname(json, CHAR);");

            // Keys are tried in order p_schluessel, DE, EN, and the first present one wins; for
            // example, key FR absent but DE present gives the DE value, and with no match the
            // result is NULL.
            migrationBuilder.Sql(@"CREATE OR REPLACE FUNCTION public.fn_getname(
	p_plochstring json,
	p_schluessel CHAR DEFAULT 'DE')
    RETURNS text
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE PARALLEL UNSAFE
AS $BODY$
DECLARE
	v_returnwert TEXT;
BEGIN

	SELECT p_plochstring -> s
	INTO v_returnwert
	FROM unnest(ARRAY[p_schluessel, 'DE', 'EN']) WITH ORDINALITY AS t(s, n)
	WHERE p_plochstring -> s IS NOT NULL
	ORDER BY n
	LIMIT 1;

	RETURN v_returnwert;
END;

$BODY$;");
        }
    }
}
