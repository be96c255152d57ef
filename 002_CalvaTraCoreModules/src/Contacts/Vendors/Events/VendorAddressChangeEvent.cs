/*
 * Event carrying the vendor whose zip code or street address changed; VendorsService publishes it
 * after saving.
 */
using CalvaTra.DataModels.Contacts;
using libc.eventbus.Types;
using Vendor = CalvaTra.DataModels.Contacts.Vendor;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Events
{
    public class VendorAddressChangeEvent : IEvent
    {
        public Vendor Vendor { get; }

        public VendorAddressChangeEvent(Vendor vendor)
        {
            Vendor = vendor;
        }
    }
}
