/*
 * ExecuteAsync polls the application database and starts ListenAsync for each company that has a
 * connection string but no running listener. The listeners map, read and written only by that
 * loop, keeps one task per company id. Each listener holds one open connection, and the
 * notifications Npgsql raises while WaitAsync runs are routed by channel: search_index payloads go
 * to EnqueueIndexUpdate, all others to PublishAsync, which is not awaited. Both handlers parse the
 * JSON payload and log their own failures, so a bad notification never ends the listener. The
 * failed map is shared by all listener tasks and keeps a reconnecting company from logging on
 * every retry.
 */
using System.Collections.Concurrent;
using CalvaTra.Core.Configuration.Database.PostgresNotifications.Events;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Configuration.Search.Services;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Npgsql;

namespace CalvaTra.Core.Configuration.Database.PostgresNotifications;

/// <summary>
/// Listens on the data_change channel of every company database and publishes each notification
/// of the company's triggers as a <see cref="LegacyDataChangeEvent"/>, in a scope bound to the
/// company. Each notification on the search_index channel (a row added to the search queue) becomes
/// a search index job. The companies are read again every few seconds, so a new company is listened
/// to once it exists and a dropped connection is opened again.
/// </summary>
public class PostgresNotificationService : BackgroundService
{
    private const string Channel = "data_change";
    private const string SearchChannel = "search_index";
    /// <summary>
    /// Also the longest wait before a dropped listener is started again.
    /// </summary>
    private static readonly TimeSpan CompaniesInterval = TimeSpan.FromSeconds(5);

    private readonly IDbContextFactory<ApplicationDbContext> applicationDbFactory;
    private readonly IServiceScopeFactory scopeFactory;
    private readonly ILogger<PostgresNotificationService> logger;
    private readonly Dictionary<string, Task> listeners = new();
    private readonly ConcurrentDictionary<string, bool> failed = new();

    public PostgresNotificationService(IDbContextFactory<ApplicationDbContext> applicationDbFactory, IServiceScopeFactory scopeFactory,
        ILogger<PostgresNotificationService> logger)
    {
        this.applicationDbFactory = applicationDbFactory;
        this.scopeFactory = scopeFactory;
        this.logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                await using var context = applicationDbFactory.CreateDbContext();
                var companies = await context.Companies.AsNoTracking()
                    .Where(c => c.ConnectionString != null)
                    .Select(c => new { c.Id, c.ConnectionString })
                    .ToListAsync(stoppingToken);

                foreach (var company in companies)
                {
                    // A listener whose task has completed, from an error or a closed connection,
                    // is replaced on this pass; a running one is kept.
                    if (listeners.TryGetValue(company.Id, out var listener) && !listener.IsCompleted)
                        continue;

                    // The task is stored, not awaited; ListenAsync catches its own exceptions, so
                    // none goes unobserved.
                    listeners[company.Id] = ListenAsync(company.Id, company.ConnectionString, stoppingToken);
                }
            }
            catch (Exception e) when (e is NpgsqlException or InvalidOperationException)
            {
                logger.LogWarning("Company databases could not be listed for data changes: {Message}", e.Message);
            }

            try
            {
                // Cancellation ends the delay early, and the loop condition then stops the
                // service.
                await Task.Delay(CompaniesInterval, stoppingToken);
            }
            catch (OperationCanceledException)
            {
            }
        }
    }

    private async Task ListenAsync(string companyId, string connectionString, CancellationToken stoppingToken)
    {
        try
        {
            await using var connection = new NpgsqlConnection(connectionString);
            // Attached before opening so that no notification is missed; it runs inside WaitAsync
            // on the listener's task.
            connection.Notification += (_, e) =>
            {
                if (e.Channel == SearchChannel)
                    EnqueueIndexUpdate(companyId, e.Payload);
                else
                    _ = PublishAsync(companyId, e.Payload);
            };
            await connection.OpenAsync(stoppingToken);
            // Both channel names are constants, so the command text is fixed.
            await using (var command = new NpgsqlCommand($"LISTEN {Channel}; LISTEN {SearchChannel}", connection))
            {
                await command.ExecuteNonQueryAsync(stoppingToken);
            }

            // A successful start clears the failure mark, so the next failure of this company is
            // logged again.
            failed.TryRemove(companyId, out _);
            while (!stoppingToken.IsCancellationRequested)
            {
                // Returns after each notification is delivered; the loop then waits for the next
                // one.
                await connection.WaitAsync(stoppingToken);
            }
        }
        catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
        {
        }
        catch (Exception e)
        {
            // Reported once until the company is listened to again.
            if (failed.TryAdd(companyId, true))
                logger.LogWarning("Data changes of company {CompanyId} are not listened to: {Message}", companyId, e.Message);
        }
    }

    private void EnqueueIndexUpdate(string companyId, string payload)
    {
        try
        {
            var notification = JObject.Parse(payload);
            // Missing keys give null values rather than an error; invalid JSON throws and is
            // logged below.
            var data = new SearchIndexRefreshData(companyId, notification.Value<string>("Table"), notification.Value<string>("Action"),
                notification.Value<string>("EntityId"));
            // Hangfire stores the data with the job, and a worker runs the index update later,
            // outside this listener.
            BackgroundJob.Enqueue<SearchIndexRefresher>(r => r.ExecuteIndexUpdate(data));
        }
        catch (Exception e)
        {
            logger.LogError(e, "Search index change of company {CompanyId} could not be queued: {Payload}", companyId, payload);
        }
    }

    private async Task PublishAsync(string companyId, string payload)
    {
        try
        {
            var notification = JObject.Parse(payload);
            var ev = new LegacyDataChangeEvent
            {
                Table = notification.Value<string>("Table"),
                Id = notification["Data"]?.ToString(),
                CompanyId = companyId
            };

            using var scope = scopeFactory.CreateScope();
            // Configure runs before the event bus is resolved from the same scope, so the bus is
            // created after the scope knows the company.
            scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(companyId);
            await scope.ServiceProvider.GetRequiredService<EventBus>().PublishAsync(ev);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Data change of company {CompanyId} could not be published: {Payload}", companyId, payload);
        }
    }
}
