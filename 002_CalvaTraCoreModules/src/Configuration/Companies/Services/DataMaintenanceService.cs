/*
 * Runs when the host starts: reads every company id from the application database and queues one
 * Hangfire job per company, each calling CreateMissingLedgerVendorsService.Execute with that id.
 * The jobs run later on a Hangfire worker, so start-up does not wait for them, and StopAsync has
 * nothing to undo.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Contacts.Vendors.Services;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Core.Modules.Configuration.Companies.Services
{
    /// <summary>
    /// At start-up queues the data maintenance jobs of every company: the ledger transactions
    /// whose vendor is no vendor get one.
    /// </summary>
    public class DataMaintenanceService : IHostedService
    {
        private readonly IDbContextFactory<ApplicationDbContext> applicationDbFactory;
        private readonly ILogger<DataMaintenanceService> logger;

        public DataMaintenanceService(IDbContextFactory<ApplicationDbContext> applicationDbFactory, ILogger<DataMaintenanceService> logger)
        {
            this.applicationDbFactory = applicationDbFactory;
            this.logger = logger;
        }

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A context of its own, disposed when StartAsync returns; all ids are read into a
                // list before the first job is queued.
                await using var context = await applicationDbFactory.CreateDbContextAsync(cancellationToken);
                foreach (var companyId in await context.Companies.AsNoTracking().Select(c => c.Id).ToListAsync(cancellationToken))
                {
                    // Hangfire stores the call with this companyId as its argument and creates the
                    // service itself when the job runs.
                    BackgroundJob.Enqueue<CreateMissingLedgerVendorsService>(s => s.Execute(companyId));
                }
            }
            catch (Exception e)
            {
                // Maintenance does not keep the server from starting.
                logger.LogError(e, "Queueing the company data maintenance failed.");
            }
        }

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
