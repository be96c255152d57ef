using CalvaTra.Core.Modules.Contacts.Customers.EventHandlers;
using CalvaTra.Core.Modules.Contacts.Customers.Events;
using CalvaTra.Core.Modules.Contacts.Employees.EventHandlers;
using CalvaTra.Core.Modules.Contacts.Employees.Events;
using CalvaTra.Core.Modules.Contacts.Geocoding;
using CalvaTra.Core.Modules.Contacts.Names.EventHandlers;
using CalvaTra.Core.Modules.Contacts.Names.Events;
using CalvaTra.Core.Modules.Contacts.Vendors.EventHandlers;
using CalvaTra.Core.Modules.Contacts.Vendors.Events;
using libc.eventbus.Types;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Contacts
{
    internal static partial class ContainerExtension
    {
        static partial void AddGeocodingServices(IServiceCollection services)
        {
            Geocoding.ContainerExtension.AddGeocodingServices(services);

            services.AddScoped<IEventHandler<CustomerAddressChangeEvent>, CustomerAddressChangeEventHandler>();
            services.AddScoped<IEventHandler<EmployeeAddressChangeEvent>, EmployeeAddressChangeEventHandler>();
            services.AddScoped<IEventHandler<NameAddressChangeEvent>, NameAddressChangeEventHandler>();
            services.AddScoped<IEventHandler<VendorAddressChangeEvent>, VendorAddressChangeEventHandler>();
        }
    }
}
