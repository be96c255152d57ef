/*
 * Lets user-defined expressions validate a ledger entry.
 */
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using DynamicExpresso;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators;

[UserDefinedField]
public class UserDefinedValidator : UserDefinedValidatorBase<LedgerEntryValidate, LedgerEntryValidationContext>
{
    /// <summary>
    /// The expressions see the entry as "ledgerEntry" and the context as "context".
    /// </summary>
    protected override void ConfigureInterpreter(Interpreter interpreter, LedgerEntryValidate data,
        LedgerEntryValidationContext context,
        string? field)
    {
        interpreter.SetVariable("ledgerEntry", data);
        interpreter.SetVariable("context", context);
    }
}
