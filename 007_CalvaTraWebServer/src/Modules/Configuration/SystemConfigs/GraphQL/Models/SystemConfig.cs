/*
 * Empty model that the SystemConfig query returns as its GraphQL object.
 */
namespace CalvaTra.WebServer.Modules.Configuration.SystemConfigs.GraphQL.Models
{
    public class SystemConfig
    {
    }
}
