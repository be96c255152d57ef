using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Customers.Models
{
    /// <summary>
    /// Validation outcome for a customer; Data stays null when validation fails.
    /// </summary>
    public class CustomerValidateResult : ValidateResult<Customer, CustomerResult>
    {
    }
}
