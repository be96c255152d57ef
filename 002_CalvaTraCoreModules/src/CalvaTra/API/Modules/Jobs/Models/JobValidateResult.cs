/*
 * The validation outcome of a JobResult; JobSaveResult.FromValidateResult copies it into a save
 * result.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.API.Modules.Jobs.Models
{
    public class JobValidateResult : ValidateResult<Job, JobResult>
    {
    }
}
