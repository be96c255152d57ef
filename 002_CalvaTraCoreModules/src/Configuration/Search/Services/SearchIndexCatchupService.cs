/*
 * On host start, queues a Hangfire job that replays pending search-queue rows into the index. The
 * job waits until the "search_index" Hangfire queue is empty. It then goes through the companies,
 * reads each company's SearchQueue table without tracking, and enqueues one
 * refresher.ExecuteIndexUpdate job per row. A PostgresException from a company's database skips
 * that company.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using CalvaTra.DataModels.Search;

using Hangfire;
using Hangfire.States;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;

using Npgsql;

namespace CalvaTra.Core.Modules.Configuration.Search.Services;

internal class SearchIndexCatchupService : IHostedService {
	private readonly IDbContextFactory<ApplicationDbContext> applicationDbFactory;
	private readonly ICompanyDbContextFactory companyDbContextFactory;
	private readonly SearchIndexRefresher refresher;
	private readonly SearchIndexInfoService infoService;

	public SearchIndexCatchupService(IDbContextFactory<ApplicationDbContext> applicationDbFactory, ICompanyDbContextFactory companyDbContextFactory, SearchIndexRefresher refresher,
		SearchIndexInfoService infoService) {
		this.applicationDbFactory = applicationDbFactory;
		this.companyDbContextFactory = companyDbContextFactory;
		this.refresher = refresher;
		this.infoService = infoService;
	}

	public Task StartAsync(CancellationToken ct) {
		// StartAsync only enqueues the job, so host startup does not wait for the scan.
		BackgroundJob.Enqueue(() => CheckQueue(ct));
		return Task.CompletedTask;
	}

	public Task StopAsync(CancellationToken ct) {
		return Task.CompletedTask;
	}

	public async Task CheckQueue(CancellationToken ct) {
		await Task.Delay(500, ct);

		// The count is polled every two seconds until it is zero or cancellation is requested, so
		// rows are not queued again while earlier index jobs are still waiting.
		var enqueued = JobStorage.Current.GetMonitoringApi().EnqueuedCount("search_index");
		while (enqueued > 0 && !ct.IsCancellationRequested) {
			// Wait until all search jobs are done
			await Task.Delay(2000, ct);
			enqueued = JobStorage.Current.GetMonitoringApi().EnqueuedCount("search_index");
		}
		
		// For every company, check for rows in search tables
		foreach (var companyId in applicationDbFactory.CreateDbContext().Companies.Select(c => c.Id)) {
			if (ct.IsCancellationRequested) {
				break;
			}
			
			var dbContext = companyDbContextFactory.CreateDbContextFromCompanyId(companyId);
			try {
				foreach (var item in dbContext.SearchQueue.AsNoTracking()) {
					if (ct.IsCancellationRequested) {
						break;
					}
					
					// Hangfire stores the call's arguments when the job is enqueued, so each job
					// keeps its own company id, table, action and entity id.
					BackgroundJob.Enqueue(() => refresher.ExecuteIndexUpdate(new (companyId, item.TableName, item.Action, item.EntityId)));
				}
			} catch (PostgresException) {
				// Table does not exist yet
			}
		}
	}
}
