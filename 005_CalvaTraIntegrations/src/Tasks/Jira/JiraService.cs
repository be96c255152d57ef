/*
 * Turns Jira task events into job changes after checking the shared API key. A changed task with
 * no matching job creates one; an existing job is updated from the task. Delete and unassign
 * events only rename the existing job and throw when no job has the task's key. Every path that
 * gets past the checks ends in the jobs service's ValidateAndSave.
 */
using CalvaTra.API;
using CalvaTra.API.Modules.Jobs.Models;
using CalvaTra.API.Modules.Jobs.Services;
using CalvaTra.API.Tasks;
using CalvaTra.Core.Modules.Contacts.Customers.Services;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace CalvaTra.Integrations.Tasks.Jira;

public class JiraService : ITasksService
{
    private readonly IJobsService service;
    private readonly ICustomersService customerService;
    private readonly TaskInputMapper mapper;

    public static IFeatureDescriptor FeatureDescriptor { get => ITasksService.FeatureDescriptor; }
    public static IIntegrationDescriptor IntegrationDescriptor { get => new IntegrationDescriptor("jira", "Jira", "Synchronize Jira issues to SOLMEREN jobs.",
                                                                    "/images/integrations/jira.png", typeof(JiraConfig), typeof(JiraService)); }

    public JiraService(JiraConfig config, IJobsService service, ICustomersService customerService, TaskInputMapper mapper)
    {
        this.Configuration = config;
        this.service = service;
        this.customerService = customerService;
        this.mapper = mapper;
    }

    public JiraConfig Configuration { get; }

    public async Task<JobSaveResult> OnTaskChange(string apiKey, TaskInput task)
    {
        ValidateApiKey(apiKey);

        // The Jira issue key doubles as the job ID, so lookup and creation use the same value.
        var job = await service.GetById(task.Key);
        if (job == null)
        {
            var mappedJob = mapper.Map(task);
            // Searches by email when Jira sent one, and by display name otherwise.
            var customersWithReporter = customerService.SearchBy(task.ReporterEmail ?? task.ReporterName, false);
            var count = customersWithReporter.Count();
            JobResult mappedJobResult;
            if (count == 0)
                mappedJobResult = await service.New(mappedJob);
            else if (count == 1)
            {
                // With exactly one match, the customer's ID is copied onto the job before it is
                // created.
                mappedJobResult = await service.New(mapper.Map(customersWithReporter.First(), mappedJob));
            }
            else // We have multiple customers with the same name or email address associated. Just set all available information, let user deal with it.
            {
                // For example, matches with IDs 12 and 40 store "12; 40" in JobDescription2, and
                // the job gets no customer.
                var jsonData = string.Join("; ", customersWithReporter.Select(c => c.Id)); // Store Ids, display names just arent enough.
                mappedJob.JobDescription2 = jsonData;
                mappedJobResult = await service.New(mappedJob);
            }

            return await service.ValidateAndSave(mappedJobResult);
        }

        // For an existing job, the mapper changes only the name and end date, leaving the customer
        // and other fields as they were.
        return await service.ValidateAndSave(mapper.Map(task, job));
    }

    public async Task<JobSaveResult> OnTaskDelete(string apiKey, TaskInput task)
    {
        ValidateApiKey(apiKey);

        var job = await service.GetById(task.Key);
        if (job == null)
            throw new Core.Lib.Exceptions.NotFoundException("Job", task.Key);

        // The job is kept and renamed rather than removed. The name is rebuilt from the summary
        // each time, so repeated events do not stack prefixes.
        job.Data.Name = "DELETED IN JIRA - " + task.Summary;
        return await service.ValidateAndSave(job);
    }

    public async Task<JobSaveResult> OnTaskUnassigned(string apiKey, TaskInput task)
    {
        ValidateApiKey(apiKey);

        var job = await service.GetById(task.Key);

        if (job is null)
            throw new Core.Lib.Exceptions.NotFoundException("Job", task.Key);

        job.Data.Name = "UNASSIGNED IN JIRA - " + task.Summary;
        return await service.ValidateAndSave(job);
    }


    private void ValidateApiKey(string apiKey)
    {
        // Rejects the request when either key is empty, so an unconfigured integration accepts
        // nothing. FixedTimeEquals compares the bytes in time that does not depend on their
        // content and returns false when the lengths differ.
        if (string.IsNullOrEmpty(Configuration.ApiKey) || string.IsNullOrEmpty(apiKey)
            || !CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(apiKey), Encoding.UTF8.GetBytes(Configuration.ApiKey)))
            throw new InvalidApiKeyException();

    }
}

#region Exceptions

/// <summary>
/// Thrown by ValidateApiKey, and the controller does not catch it.
/// </summary>
public class InvalidApiKeyException : System.ApplicationException
{
    public InvalidApiKeyException()
    {
    }

    public InvalidApiKeyException(string message) : base(message)
    {
    }

    public InvalidApiKeyException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected InvalidApiKeyException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

#endregion
