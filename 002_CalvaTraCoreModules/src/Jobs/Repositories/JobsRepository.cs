/*
 * Stores and loads Job rows through the Job set of an EF Core CompanyDbContext. Add only stages an
 * entity, and Save and Delete are the calls that write to the database. ChangedFields and
 * BeginTransaction throw NotSupportedException.
 */
using Microsoft.EntityFrameworkCore;

using CalvaTra.API.Lib.Database;
using CalvaTra.API.Modules.Jobs.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Jobs;

namespace CalvaTra.Core.Modules.Jobs.Repositories;

public class JobsRepository : IJobsRepository
{
    private readonly CompanyDbContext context;

    public JobsRepository(CompanyDbContext context)
    {
        this.context = context;
    }

    public EntityChangedFields ChangedFields(Job name)
    {
        throw new NotSupportedException();
    }

    public Task BeginTransaction()
    {
        throw new NotSupportedException();
    }

    public void Add(Job job)
    {
        context.Job.Add(job);
    }

    public async Task<bool> Save(Job job)
    {
        // SaveChangesAsync writes every pending change in the shared context, not just this job.
        // The job argument is not used, and false means no rows changed.
        var affected = await context.SaveChangesAsync();
        return affected > 0;        
    }

    public Task<Job> GetById(string id, bool untracked = false)
    {
        var query = context.Job.AsQueryable();

        if (untracked)
        {
            // Entities loaded untracked are not in the context's Local set, so Delete returns
            // false for them.
            query = query.AsNoTracking();
        }

        return query.FirstOrDefaultAsync(i => i.Id == id);
    }

    public async Task<IEnumerable<Job>> GetByIds(IEnumerable<string> ids, bool untracked = false)
    {
        var query = context.Job.AsQueryable();

        if (untracked)
        {
            query = query.AsNoTracking();
        }
        
        // The id list becomes an IN filter in the query. An empty list yields an empty result.
        return await query.Where(i => ids.Contains(i.Id)).ToListAsync();
    }

    public async Task<bool> Delete(Job job)
    {
        // Only a job that this context tracks can be removed. Any other job returns false without
        // touching the database.
        if (!context.Job.Local.Contains(job))
        {
            return false;
        }

        context.Job.Remove(job);
        var affected = await context.SaveChangesAsync();
        return affected > 0;
    }

    public IQueryable<Job> GetQueryable(bool untracked = false)
    {
        if (untracked)
        {
            return context.Job.AsNoTracking();
        }

        return context.Job.AsQueryable();
    }
}
