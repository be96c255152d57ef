using CalvaTra.DataModels.Contacts;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Contacts.Customers.Events
{
    /// <summary>
    /// Raised after a customer is saved with a changed street address or zip code.
    /// </summary>
    public class CustomerAddressChangeEvent : IEvent
    {
        public Customer Customer { get; }

        public CustomerAddressChangeEvent(Customer customer)
        {
            Customer = customer;
        }
    }
}
