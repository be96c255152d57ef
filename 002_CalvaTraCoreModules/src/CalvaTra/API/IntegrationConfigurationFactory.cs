using System;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.API
{
    /// <summary>
    /// Hands an integration its configuration when it asks for it. The configuration of an enabled
    /// integration is registered as a scoped service of its configuration type, so it is read for
    /// the company of the current scope.
    /// </summary>
    public class IntegrationConfigurationFactory
    {
        private readonly IServiceProvider serviceProvider;

        public IntegrationConfigurationFactory(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public T GetConfig<T>()
        {
            return serviceProvider.GetRequiredService<T>();
        }
    }
}
