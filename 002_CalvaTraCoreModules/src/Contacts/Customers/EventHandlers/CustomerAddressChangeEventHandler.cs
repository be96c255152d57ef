/*
 * Reacts to a customer address change event by asking the geocoding service to update that
 * customer's geocodes.
 */
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.Customers.Events;
using CalvaTra.Core.Modules.Contacts.Geocoding;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Contacts.Customers.EventHandlers
{
    public class CustomerAddressChangeEventHandler : IEventHandler<CustomerAddressChangeEvent>
    {
        private readonly GeocodingService geocodingService;

        public CustomerAddressChangeEventHandler(GeocodingService geocodingService)
        {
            this.geocodingService = geocodingService;
        }

        public async Task Handle(CustomerAddressChangeEvent ev)
        {
            // The handler's task completes only after the geocode update finishes, and any
            // exception from it passes to the caller.
            await this.geocodingService.UpdateCustomerGeocodesAsync(ev.Customer);
        }
    }
}
