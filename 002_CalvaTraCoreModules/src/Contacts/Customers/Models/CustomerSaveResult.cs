using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Customers.Models
{
    public class CustomerSaveResult : SaveResult<Customer, CustomerResult>
    {
        /// <summary>
        /// Copies data, result and validation as they are, for a skipped save and after a save.
        /// </summary>
        public static CustomerSaveResult FromValidationResult(CustomerValidateResult validateResult)
        {
            return new CustomerSaveResult
            {
                Data = validateResult.Data,
                Result = validateResult.Result,
                Validation = validateResult.Validation
            };
        }
    }
}
