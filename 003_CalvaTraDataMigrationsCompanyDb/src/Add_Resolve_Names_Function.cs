/*
 * Adds a PostgreSQL function that splits a normalized name into title, first, middle, last and
 * suffix columns. Up creates it or replaces an existing one, and Down drops it.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221229145057_Add_Resolve_Names_Function")]
    public partial class Add_Resolve_Names_Function : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The input is passed through resolve_name, then split on whitespace. A title is
            // recognised only when there are at least four parts and the first part's leading
            // letters match the list. For example, parts DR JOHN A SMITH JR give title DR, first
            // JOHN, middle A, last SMITH, suffix JR. Without a title, four parts map to first,
            // middle, last and suffix; three parts fill first, middle and last; two parts fill
            // first and last. One part, or five or more untitled parts, leaves every name column
            // null. is_company is true when the raw name contains no comma. STRICT means a null
            // argument skips the body.
            migrationBuilder.Sql("\r\nCREATE OR REPLACE FUNCTION public.resolve_names(\r\n\tname text)\r\n    RETURNS TABLE(title text, first text, middle text, last text, suffix text, full text, is_company bool)\r\n    LANGUAGE 'plpgsql'\r\n    COST 100\r\n    IMMUTABLE STRICT PARALLEL SAFE \r\nAS $BODY$\r\n\r\nDECLARE parts text[] = regexp_split_to_array(resolve_name(name), E'\\\\s+');\r\nDECLARE hasTitle bool = UPPER(substring(parts[1] from E'[A-Z,a-z]*')) IN ('M/MR', 'MR', 'MRS', 'MS', 'MISS', 'SGT', 'THE', 'PASTOR', 'REV', 'BRO', 'BROTHER', 'OR', 'CPT', 'MIN', 'MAJOR', 'SSG', 'FOR', 'DR', 'DOCTOR', 'ATT', 'ATTN', 'ATTENTION', 'AND');\r\nDECLARE len int = array_length(parts, 1);\r\nBEGIN\r\n    RETURN QUERY\r\n    SELECT \r\n        CASE WHEN len >= 4 AND hasTitle THEN parts[1] ELSE\r\n            CASE WHEN len = 4 THEN null ELSE\r\n                CASE WHEN len = 3 THEN null END\r\n            END\r\n        END AS title,\r\n        CASE WHEN len >= 4 AND hasTitle THEN parts[2] ELSE\r\n            CASE WHEN len = 4 THEN parts[1] ELSE\r\n                CASE WHEN len = 3 THEN parts[1] ELSE\r\n                    CASE WHEN len = 2 THEN parts[1] END\r\n                END\r\n            END\r\n        END AS first,\r\n        CASE WHEN len >= 4 AND hasTitle THEN parts[3] ELSE\r\n            CASE WHEN len = 4 THEN parts[2] ELSE\r\n                CASE WHEN len = 3 THEN parts[2] ELSE null END\r\n            END\r\n        END AS middle,\r\n        CASE WHEN len >= 4 AND hasTitle THEN parts[4] ELSE\r\n            CASE WHEN len = 4 THEN parts[3] ELSE\r\n                CASE WHEN len = 3 THEN parts[3] ELSE\r\n                    CASE WHEN len = 2 THEN parts[2] END\r\n                END\r\n            END\r\n        END AS last,\r\n        CASE WHEN len >= 4 AND hasTitle THEN parts[5] ELSE\r\n            CASE WHEN len = 4 THEN parts[4] ELSE\r\n                CASE WHEN len = 3 THEN null END\r\n            END\r\n        END AS suffix,\r\n        ARRAY_TO_STRING(parts, ' ') AS full,\r\n        POSITION(',' IN name) < 1 AS is_company;\r\nEND;\r\n$BODY$;\r\n            ");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {

            // The drop names the text signature to match the created function. IF EXISTS lets
            // rollback succeed if the function is already gone.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.resolve_names(text);");
        }
    }
}
