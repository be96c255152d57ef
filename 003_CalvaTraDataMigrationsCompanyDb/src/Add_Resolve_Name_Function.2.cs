/*
 * Holds the PostgreSQL text this migration uses to add and remove a resolve_name function, which
 * maps an import id to a display name. The function reads import_type from import_log and picks
 * the source table from it: 1 reads employees, 2 and 3 read services, 4 reads appointment clients
 * and 5 reads labels. Person names use whichever part is present, so first 'Ana' with a null last
 * name gives 'Ana', and both parts give 'Ana Ruiz'. Label tags are joined with spaces. Any other
 * type yields NULL.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Resolve_Name_Function: Migration
    {
        // language=PostgreSQL
        private const string AddResolveNameFunctionSql = @"
CREATE OR REPLACE FUNCTION resolve_name (arg_import_id UUID) RETURNS TEXT
LANGUAGE sql
STABLE
AS
$$
SELECT
    CASE WHEN import_log.import_type = 1
             THEN (SELECT
                       CASE WHEN first_name IS NULL
                                THEN last_name
                            WHEN last_name IS NULL
                                THEN first_name
                            ELSE first_name || ' ' || last_name
                           END
                   FROM
                       Schedulers.Employees
                   WHERE import_id = arg_import_id)
         WHEN import_log.import_type = 2
             THEN (SELECT name
                   FROM
                       Scheduling.Services
                   WHERE import_id = arg_import_id)
         WHEN import_log.import_type = 3
             THEN (SELECT name
                   FROM
                       Scheduling.Services
                   WHERE import_id = arg_import_id)
         WHEN import_log.import_type = 4
             THEN (SELECT
                       CASE WHEN client_first_name IS NULL
                                THEN client_last_name
                            WHEN client_last_name IS NULL
                                THEN client_first_name
                            ELSE client_first_name || ' ' || client_last_name
                           END
                   FROM
                       Scheduling.Appointments
                   WHERE import_id = arg_import_id)
         WHEN import_log.import_type = 5
             THEN (SELECT ARRAY_TO_STRING(tag, ' ')
                   FROM
                       marketing.labels
                   WHERE import_id = arg_import_id)
        END AS name
FROM
    import_log
WHERE import_id = arg_import_id;
$$;";

        /// <summary>
        /// Removes the function by schema and name alone, without an argument list, and quotes both
        /// identifiers so they match exactly.
        /// </summary>
        private const string DropResolveNameFunctionSql = @"DROP FUNCTION ""public"".""resolve_name"";";
    }
}
