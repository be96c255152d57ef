/*
 * Event carrying the name whose street address or zip code changed.
 */
using CalvaTra.DataModels.Contacts;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Contacts.Names.Events
{
    public class NameAddressChangeEvent : IEvent
    {
        public Name Name { get; }

        public NameAddressChangeEvent(Name name)
        {
            Name = name;
        }
    }
}
