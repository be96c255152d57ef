using System;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.API
{
    /// <summary>
    /// Describes one integration of a feature: the service type that implements it, the type of
    /// its configuration, and the registrations it needs besides. The default integration of a
    /// feature is used while none is enabled.
    /// </summary>
    public interface IIntegrationDescriptor
    {
        string Id { get; }
        string Name { get; }
        string Description { get; }
        string Icon { get; }
        Type ConfigurationType { get; }
        Type Type { get; }
        Action<IServiceCollection> Startup { get; }
        bool IsDefault { get; }
    }
}
