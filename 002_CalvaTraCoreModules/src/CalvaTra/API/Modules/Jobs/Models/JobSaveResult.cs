using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.API.Modules.Jobs.Models
{
    public class JobSaveResult : SaveResult<Job, JobResult>
    {
        /// <summary>
        /// Copies data, result and validation; Data is null when validation failed.
        /// </summary>
        public static JobSaveResult FromValidateResult(JobValidateResult validateResult)
        {
            return new JobSaveResult
            {
                Data = validateResult.Data,
                Result = validateResult.Result,
                Validation = validateResult.Validation
            };
        }
    }
}
