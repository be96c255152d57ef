/*
 * Accepts a blank FedId, or one shaped as two digits, a hyphen and seven digits. Anything else is
 * an error, with a suggested reformat when the value holds exactly nine digits once hyphens are
 * removed.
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

[Validator("fed_id_is_valid", "Verify EIN is valid", field: nameof(Vendor.FedId))]
public class FedIDIsValid : IValidator<VendorValidate, VendorValidationContext>
{
    private static readonly Regex validRegex = new(@"^\d{2}-\d{7}$");
    private static readonly Regex allNumbers = new(@"^\d{9}$");
    private readonly INamesRepository namesRepository;

    public FedIDIsValid(INamesRepository namesRepository)
    {
        this.namesRepository = namesRepository;
    }

    public async Task<IValidationResult> Validate(VendorValidate vendor, VendorValidationContext context, string field,
        object config = null)
    {
        // A blank value means no EIN was given, which this rule treats as valid.
        if (!vendor.FedId.IsNullOrWhitespace())
        {
            if (validRegex.Match(vendor.FedId).Success)
            {
                return new ValidationSuccess();
            }

            var suggestions = new List<IValidationSuggestion>();
            // Only hyphens are stripped, so "12-34-56789" becomes "123456789" and gets a
            // suggestion, while "12 3456789" keeps its space and gets none.
            var fedId = vendor.FedId.Replace("-", "");
            if (allNumbers.Match(fedId).Success)
            {
                // Inserting at index 2 turns "123456789" into "12-3456789".
                var newFedId = fedId.Insert(2, "-");

                suggestions.Add(new ValidationSuggestion("Suggested EIN", "CompanyAdmin", new List<ValidationSuggestionField>()
                    {
                        new("FedId", newFedId)
                    }
                ));
            }

            // The suggestion list may be empty, in which case the error carries no fix.
            return new ValidationError("Invalid EIN", suggestions: suggestions);
        }

        return new ValidationSuccess();
    }
}
