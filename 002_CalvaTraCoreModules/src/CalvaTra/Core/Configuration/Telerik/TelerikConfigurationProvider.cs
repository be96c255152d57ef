using System;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Configuration.Telerik
{
    /// <summary>
    /// Settings of the report engine: the connection of each company's reports,
    /// "ConnectionStrings:Telerik.Reporting.{companyId}:connectionString" (the company's connection
    /// string, "ConnectionStrings:{companyId}") and "…:providerName" (the PostgreSQL data provider).
    /// They are read from the configuration being built when asked for, so a company added later
    /// has them too.
    /// </summary>
    class TelerikConfigurationProvider : ConfigurationProvider
    {
        private const string Prefix = "ConnectionStrings:Telerik.Reporting.";
        private const string ProviderName = "Npgsql";

        private readonly IConfiguration configuration;

        public TelerikConfigurationProvider(IConfigurationBuilder builder)
        {
            configuration = builder as IConfiguration;
        }

        public override bool TryGet(string key, out string value)
        {
            value = null;
            if (configuration == null || !key.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
                return base.TryGet(key, out value);

            var name = key.Substring(Prefix.Length);
            var separator = name.LastIndexOf(':');
            var connectionString = separator < 0 ? null : configuration.GetConnectionString(name.Substring(0, separator));
            if (connectionString == null)
                return false;

            value = name.Substring(separator + 1).ToLowerInvariant() switch
            {
                "connectionstring" => connectionString,
                "providername" => ProviderName,
                _ => null
            };
            return value != null;
        }
    }
}
