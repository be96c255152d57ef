/*
 * Copies Jira task fields into job models for JiraService. A new Job gets a full copy, an existing
 * JobResult gets only its name and end date updated, and a matched customer's ID can be set on a
 * job.
 */
using CalvaTra.API.Modules.Jobs.Models;
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.API.Tasks;
using CalvaTra.DataModels.Jobs;
using SolidMapper;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Integrations.Tasks
{
    public class TaskInputMapper : IMapper<TaskInput, DataModels.Jobs.Job>
    {
        public DataModels.Jobs.Job Map(TaskInput source)
        {
            var target = new Job();
            Map(source, target);
            return target;
        }

        public TaskInput Map(DataModels.Jobs.Job source)
        {
            throw new NotImplementedException();
        }

        public void Map(DataModels.Jobs.Job source, TaskInput target)
        {
            throw new NotImplementedException();
        }

        public JobResult Map(TaskInput source, JobResult target)
        {
            if (target.Data.Name != source.Summary)
                target.Data.Name = source.Summary ?? string.Empty;

            // A Done status sets the end date to today's local date, and any other status clears
            // it, so reopening an issue in Jira removes the end date.
            target.Data.EndDate = source.Status == "Done" ? DateTime.Now.Date : null;
            return target;
        }
        public Job Map(Customer source, Job target)
        {
            target.CustomerId = source.Id;
            return target;
        }

        public void Map(TaskInput source, Job target)
        {
            // Null task values become empty strings, and the issue key becomes the job ID that
            // JiraService later looks up.
            target.Id = source.Key ?? string.Empty;
            target.Name = source.Summary ?? string.Empty;
            target.ContactPerson = source.ReporterName ?? string.Empty;
            target.JobDescription5 = source.AgentUrl ?? string.Empty;
            target.EndDate = source.Status == "Done" ? DateTime.Now.Date : null;
        }
    }

}
