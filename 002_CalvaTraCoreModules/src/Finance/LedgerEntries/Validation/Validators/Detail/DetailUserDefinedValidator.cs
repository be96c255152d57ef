/*
 * Makes the detail being validated and its context available to user-written DynamicExpresso
 * expressions, under the names "ledgerEntryDetail" and "context".
 */
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using DynamicExpresso;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.Detail;

[UserDefinedField]
public class DetailUserDefinedValidator : UserDefinedValidatorBase<LedgerEntryDetailValidate, LedgerEntryDetailValidationContext>
{
    protected override void ConfigureInterpreter(Interpreter interpreter, LedgerEntryDetailValidate data,
        LedgerEntryDetailValidationContext context, string field)
    {
        // These variable names are what expressions must use, so renaming them changes the
        // expressions that work.
        interpreter.SetVariable("context", context);
        interpreter.SetVariable("ledgerEntryDetail", data);
    }
}
