using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Contacts.Salespeople.Validation;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Models
{
    /// <summary>
    /// A loaded or new salesperson.
    /// </summary>
    public class SalespersonResult : GetResult<Salesperson, SalespersonValidationContext>
    {
    }
}
