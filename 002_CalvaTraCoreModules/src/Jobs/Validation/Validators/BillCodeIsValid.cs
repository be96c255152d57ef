/*
 * Checks that a job's bill code, when one is given, is one of a fixed set of codes. Otherwise it
 * returns an error listing every allowed code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.API.Modules.Jobs.Validation;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;

namespace CalvaTra.Core.Modules.Jobs.Validation.Validators;

[ValidatorAttribute("bill_code_is_valid",
    "Verify Bill Code is valid",
    null, true, false, nameof(JobValidate.BillCodeDetailCombineSubJobclass))]
public class BillCodeIsValid : IValidator<JobValidate, JobValidationContext>
{
    /// <summary>
    /// Matching uses List.Contains, which compares exactly and case-sensitively, so "d" is
    /// rejected.
    /// </summary>
    private static readonly List<string> BillCodes = new() {"D", "C", "S", "J", "DL", "CL", "SL", "JL"};

    public async Task<IValidationResult> Validate(JobValidate job, JobValidationContext context, string field, object? config = null)
    {
        // When the code is reported as null or whitespace, the method returns success, so this
        // validator never demands a value.
        if (!job.BillCodeDetailCombineSubJobclass.IsNullOrWhitespace())
        {
            return BillCodes.Contains(job.BillCodeDetailCombineSubJobclass)
                    ? new ValidationSuccess()
                    : new ValidationError(string.Join(", ", BillCodes) + " are valid bill codes");
        }

        return new ValidationSuccess();
    }
}
