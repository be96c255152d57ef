/*
 * Adds two company-admin queries. SystemConfig returns a new, empty SystemConfig object, and
 * PostgresPsqlAvailable asks SystemConfigService whether psql is found on the Postgres path.
 */
using CalvaTra.Core.Modules.Configuration.SystemConfig;
using CalvaTra.WebServer.Modules.Configuration.SystemConfigs.GraphQL.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.SystemConfigs.GraphQL
{
    [ExtendObjectType(OperationTypeNames.Query)]
    public class SystemConfigQueries
    {
        [Authorize(Policy = "CompanyAdmin")]
        public SystemConfig SystemConfig()
        {
            return new SystemConfig();
        }

        [Authorize(Policy = "CompanyAdmin")]
        public bool PostgresPsqlAvailable([Service] SystemConfigService configService)
        {
            return configService.PostgresPathContainsPsql();
        }
    }
}
