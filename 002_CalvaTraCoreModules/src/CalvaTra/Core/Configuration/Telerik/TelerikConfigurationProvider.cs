using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Configuration.Telerik
{
    /// <summary>
    /// Settings of the report engine. The reports' data sources are set per company by the report
    /// resolver, so no setting is added here.
    /// </summary>
    class TelerikConfigurationProvider : ConfigurationProvider
    {
    }
}
