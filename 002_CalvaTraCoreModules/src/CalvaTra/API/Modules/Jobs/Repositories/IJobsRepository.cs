/*
 * Combines the get, save, queryable and delete repository contracts for jobs, keyed by string ids.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.API.Modules.Jobs.Repositories
{
    public interface IJobsRepository :
        IEntityGetRepository<Job, string>,
        IEntitySaveRepository<Job>,
        IEntityQueryableRepository<Job>,
        IEntityDeleteRepository<Job>
    {
    }
}
