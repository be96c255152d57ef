/*
 * Handles name address-change events by asking the geocoding service to refresh that name's
 * geocodes.
 */
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.Geocoding;
using CalvaTra.Core.Modules.Contacts.Names.Events;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Contacts.Names.EventHandlers
{
    public class NameAddressChangeEventHandler : IEventHandler<NameAddressChangeEvent>
    {
        private readonly GeocodingService geocodingService;

        public NameAddressChangeEventHandler(GeocodingService geocodingService)
        {
            this.geocodingService = geocodingService;
        }
        
        public Task Handle(NameAddressChangeEvent ev)
        {
            // The returned task is the geocoding update itself, so the handler completes only when
            // that update does.
            return geocodingService.UpdateNameGeocodesAsync(ev.Name);
        }
    }
}
