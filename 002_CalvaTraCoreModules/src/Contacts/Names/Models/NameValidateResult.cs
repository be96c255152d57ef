/*
 * Outcome of validating a name, tied to its name result.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Contacts.Names.Validation;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Names.Models
{
    public class NameValidateResult : ValidateResult<Name, NameResult>
    {
    }
}
