using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Models
{
    /// <summary>
    /// Validation outcome for a salesperson; Data stays null when validation fails.
    /// </summary>
    public class SalespersonValidateResult : ValidateResult<Salesperson, SalespersonResult>
    {
    }
}
