using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.Customers.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Customers.Services
{
    public interface ICustomersService
    {
        /// <summary>
        /// The default quote record id is a single double-quote character.
        /// </summary>
        public const string DefaultQuoteRecordId = "\"";

        Task<CustomerResult> GetById(string id, bool untracked = false);

        /// <summary>
        /// An empty quote record id means the default quote record.
        /// </summary>
        Task<CustomerResult> New(Customer customer, string quoteRecordId = DefaultQuoteRecordId);

        /// <summary>
        /// Validates the customer with its new zip code and ship-to name and saves them when all
        /// are valid.
        /// </summary>
        Task<CustomerSaveResult> ValidateAndSave(CustomerResult customerResult);

        /// <summary>
        /// The search text goes into the SQL as parameters.
        /// </summary>
        IQueryable<Customer> SearchBy(string searchBy, bool untracked = false);
    }
}
