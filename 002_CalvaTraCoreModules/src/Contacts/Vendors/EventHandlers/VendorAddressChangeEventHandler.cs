/*
 * Reacts to a vendor address change by asking the geocoding service to refresh that vendor's
 * geocodes. It returns the service's task, so the bus can await the update.
 */
using CalvaTra.Core.Modules.Contacts.Geocoding;
using CalvaTra.Core.Modules.Contacts.Vendors.Events;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Contacts.Vendors.EventHandlers
{
    public class VendorAddressChangeEventHandler : IEventHandler<VendorAddressChangeEvent>
    {
        private readonly GeocodingService geocodingService;

        public VendorAddressChangeEventHandler(GeocodingService geocodingService)
        {
            this.geocodingService = geocodingService;
        }

        public Task Handle(VendorAddressChangeEvent ev)
        {
            return geocodingService.UpdateVendorGeocodesAsync(ev.Vendor);
        }
    }
}
