/*
 * Handles jobs with a repository and a validation service. Validate keeps Data only when valid,
 * and Save writes only when Data is set, so ValidateAndSave stores valid jobs and returns the
 * errors for invalid ones. New normalises two flags before staging the job, and Delete skips
 * validation entirely.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.API.Modules.Jobs.Models;
using CalvaTra.API.Modules.Jobs.Repositories;
using CalvaTra.API.Modules.Jobs.Services;
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Jobs.Validation;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.Core.Modules.Jobs.Services;

public class JobsService : IJobsService
{
    private readonly IJobsRepository repo;

    private readonly JobValidationService validation;

    public JobsService(IJobsRepository repo, JobValidationService validation)
    {
        this.repo = repo;
        this.validation = validation;
    }

    public async Task<JobValidateResult> Validate(JobResult jobResult)
    {
        var job = jobResult.Data;
        // The context comes from the wrapper, so its State decides which validators run.
        var validateResult = await validation.Validate(jobResult.Data, jobResult.GenerateValidationContext());
        return new JobValidateResult
        {
            Data = validateResult.IsValid ? job : null,
            Result = jobResult,
            Validation = validateResult
        };
    }

    public async Task<JobSaveResult> ValidateAndSave(JobResult jobResult)
    {
        var validateResult = await Validate(jobResult);
        return await Save(validateResult);
    }

    public async Task<JobSaveResult> Save(JobValidateResult validateResult)
    {
        var job = validateResult.Data;

        // Null means validation failed. The errors are still returned and nothing is written.
        if (job is null)
        {
            return JobSaveResult.FromValidateResult(validateResult);
        }

        // The repository's bool is ignored, so the result reflects validation only.
        await repo.Save(job);
        return JobSaveResult.FromValidateResult(validateResult);
    }

    public async Task<JobResult> GetById(string id)
    {
        var job = await repo.GetById(id);
        if (job is null)
        {
            return null;
        }

        return new JobResult
        {
            State = EntityState.Read,
            Data = job
        };
    }

    public Task<JobResult> New(Job job)
    {
        // A job passed in with C here and Y below is stored as R and N. Any other value is kept
        // unchanged.
        if (job.ShipResidentialCommercial == ResidentialCommercial.C)
        {
            job.ShipResidentialCommercial = ResidentialCommercial.R;
        }

        if (job.FixedOty == JobFixedOvertime.Y)
        {
            job.FixedOty = JobFixedOvertime.N;
        }
        
        repo.Add(job);
        return Task.FromResult(new JobResult
        {
            State = EntityState.Create,
            Data = job
        });
    }

    public Task<bool> Delete(JobResult job)
    {
        // No validation runs here. With JobsRepository, a job that the context does not track
        // returns false.
        return repo.Delete(job.Data);
    }
}
