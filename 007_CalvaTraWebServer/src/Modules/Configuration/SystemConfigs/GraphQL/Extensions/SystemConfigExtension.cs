using CalvaTra.Core.Modules.Configuration.SystemConfig;
using CalvaTra.WebServer.Modules.Configuration.SystemConfigs.GraphQL.Models;
using HotChocolate;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.SystemConfigs.GraphQL.Extensions
{
    /// <summary>
    /// The facts of the system configuration: whether PostgreSQL's tools can be run.
    /// </summary>
    [ExtendObjectType(typeof(SystemConfig))]
    public class SystemConfigExtension
    {
        public bool PostgresPsqlAvailable([Parent] SystemConfig config, [Service] SystemConfigService configService)
        {
            return configService.PostgresPathContainsPsql();
        }
    }
}
