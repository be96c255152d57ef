/*
 * A loaded or new job whose validation context is a JobValidationContext.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.API.Modules.Jobs.Validation;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.API.Modules.Jobs.Models
{
    public class JobResult : GetResult<Job, JobValidationContext>
    {
    }
}
