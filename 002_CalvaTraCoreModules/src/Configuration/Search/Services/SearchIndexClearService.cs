/*
 * Clears pending search index work for one company in two places. It deletes every row of
 * search.search_queue in that company's database, then deletes Hangfire jobs still waiting in the
 * "search_index" queue whose method is ExecuteIndexUpdate and whose first argument carries the
 * same company id.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using Hangfire;
using Hangfire.Storage.Monitoring;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Search.Services
{
    public class SearchIndexClearService
    {
        private readonly ICompanyDbContextFactory companyDbContextFactory;


      
        public SearchIndexClearService(ICompanyDbContextFactory companyDbContextFactory)
        {
            this.companyDbContextFactory = companyDbContextFactory;
        }
 
        
        
        public async Task<bool> ClearQueue(string companyId)
        {
            var db = this.companyDbContextFactory.CreateDbContextFromCompanyId(companyId);
            
            await db.Database.ExecuteSqlRawAsync("DELETE FROM search.search_queue");


            // Reading from index 0 with int.MaxValue as the count fetches the whole enqueued list.
            // A first argument of any other type gives null, so that job is left alone.
            var queue = Hangfire.JobStorage.Current.GetMonitoringApi().EnqueuedJobs("search_index", 0, int.MaxValue);
            var found = queue.Where(j =>  j.Value.Job.Method.Name == nameof(SearchIndexRefresher.ExecuteIndexUpdate) && (j.Value.Job.Args[0] as SearchIndexRefreshData)?.CompanyId == companyId);

            foreach (var enqueuedJobDto in found)
            {
                BackgroundJob.Delete(enqueuedJobDto.Key);
            }

            return true;

        }
        
        
        
        
    }
}
