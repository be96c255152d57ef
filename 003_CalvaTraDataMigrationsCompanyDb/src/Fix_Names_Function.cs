/*
 * Registers a migration that replaces the PostgreSQL function resolve_names, which splits a name
 * into title, first, middle, last and suffix parts and returns them as one row. All parsing runs
 * inside the database in the SQL text given to migrationBuilder.Sql; the C# only carries that
 * text.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230120211515_Fix_Names_Function")]
    public partial class Fix_Names_Function : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The function works on the space-split output of resolve_name. is_company is true
            // when the name has no comma, and first, middle and last are filled only when it has
            // one. Middle is the slice between those parts. For example, with parts Dr John Q
            // Public Jr (len 5), parts[3:] gives Q Public Jr, and [:len-4] keeps Q. An empty
            // middle becomes null. STRICT means a null argument skips the body.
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
DECLARE first text := CASE WHEN NOT is_company THEN CASE WHEN hasTitle THEN parts[2] ELSE parts[1] END END;
DECLARE middle text := CASE WHEN NOT is_company THEN ARRAY_TO_STRING(               --Start with parts array,
            (parts[CASE WHEN hasTitle THEN 3 ELSE 2 END:])                          --skip over first name and title,
            [:CASE WHEN hasTitle AND hasSuffix THEN len - 4 ELSE                    --trim off suffix and last name
                CASE WHEN hasTitle OR hasSuffix THEN len - 3 ELSE len - 2 END END]  --and account for extra length if has title
        , ' ') END;                                                                 --join the middle parts together
DECLARE last text := CASE WHEN NOT is_company THEN CASE WHEN hasSuffix THEN parts[len - 1] ELSE parts[len] END END;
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
        /// Rolling back makes no change, so the replaced function definition stays in the database.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
