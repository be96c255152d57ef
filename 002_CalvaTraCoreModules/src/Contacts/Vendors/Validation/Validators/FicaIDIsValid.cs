/*
 * Accepts a blank FicaId, or one in the 3-2-4 hyphenated digit pattern. Other values fail, and
 * when exactly nine digits remain after dropping every non-digit, the error suggests the
 * hyphenated form.
 */
namespace CalvaTra.Core.Modules.Contacts.Vendors.Validation.Validators;

using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.Names.Repositories;
using CalvaTra.DataModels.Contacts;

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

[Validator("fica_id_is_valid", "Verify SSN is valid", field: nameof(Vendor.FicaId))]
public class FicaIDIsValid : IValidator<VendorValidate, VendorValidationContext>
{
    private static readonly Regex validSsn = new(@"^\d{3}-\d{2}-\d{4}$");
    private static readonly Regex allNumbers = new(@"^\d{9}$");
    private readonly INamesRepository namesRepository;

    public FicaIDIsValid(INamesRepository namesRepository)
    {
        this.namesRepository = namesRepository;
    }

    public async Task<IValidationResult> Validate(VendorValidate vendor, VendorValidationContext context, string field,
        object config = null)
    {
        if (!vendor.FicaId.IsNullOrWhitespace())
        {
            if (validSsn.Match(vendor.FicaId).Success)
            {
                return new ValidationSuccess();
            }

            var suggestions = new List<IValidationSuggestion>();
            // Unlike the EIN rule, every non-digit is removed, so spaces, dots and hyphens alike
            // are dropped: "123 45.6789" becomes "123456789".
            var ssn = Regex.Replace(vendor.FicaId, @"\D", "");
            if (allNumbers.Match(ssn).Success)
            {
                // The second index counts the first hyphen: "123456789" becomes "123-456789", then
                // inserting at 6 gives "123-45-6789".
                var newSsn = ssn.Insert(3, "-").Insert(6, "-");

                suggestions.Add(new ValidationSuggestion("Suggested SSN", "CompanyAdmin", new List<ValidationSuggestionField>()
                    {
                        new("FicaId", newSsn)
                    }
                ));
            }

            // This message covers both a wrong digit count and merely wrong punctuation; only the
            // latter carries a suggestion.
            return new ValidationError("SSN must have 9 digits", suggestions: suggestions);
        }

        return new ValidationSuccess();
    }
}
