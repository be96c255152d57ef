/*
 * Supplies configuration to the pipeline through a TelerikConfigurationProvider, which receives
 * the builder that asked for it.
 */
using System.Text.Json;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Core.Configuration.Telerik
{
    class TelerikConfigurationSource : IConfigurationSource
    {
        public IConfigurationProvider Build(IConfigurationBuilder builder) => new TelerikConfigurationProvider(builder);
    }
}
