using System.Threading.Tasks;
using CalvaTra.API.Modules.Jobs.Models;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.API.Modules.Jobs.Services
{
    /// <summary>
    /// Loads, creates, validates, saves and deletes jobs. New only stages a job; it is written by
    /// Save once it is valid.
    /// </summary>
    public interface IJobsService
    {
        Task<JobResult> GetById(string id);
        Task<JobResult> New(Job job);
        Task<JobValidateResult> Validate(JobResult jobResult);
        Task<JobSaveResult> ValidateAndSave(JobResult jobResult);
        Task<JobSaveResult> Save(JobValidateResult validateResult);
        Task<bool> Delete(JobResult job);
    }
}
