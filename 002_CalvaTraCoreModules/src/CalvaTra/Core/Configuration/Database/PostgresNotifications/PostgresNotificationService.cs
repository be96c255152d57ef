using System.Collections.Concurrent;
using CalvaTra.Core.Configuration.Database.PostgresNotifications.Events;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Configuration.Session;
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
/// company. The companies are read again every few seconds, so a new company is listened to once it
/// exists and a dropped connection is opened again.
/// </summary>
public class PostgresNotificationService : BackgroundService
{
    private const string Channel = "data_change";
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
                    if (listeners.TryGetValue(company.Id, out var listener) && !listener.IsCompleted)
                        continue;

                    listeners[company.Id] = ListenAsync(company.Id, company.ConnectionString, stoppingToken);
                }
            }
            catch (Exception e) when (e is NpgsqlException or InvalidOperationException)
            {
                logger.LogWarning("Company databases could not be listed for data changes: {Message}", e.Message);
            }

            try
            {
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
            connection.Notification += (_, e) => _ = PublishAsync(companyId, e.Payload);
            await connection.OpenAsync(stoppingToken);
            await using (var command = new NpgsqlCommand($"LISTEN {Channel}", connection))
            {
                await command.ExecuteNonQueryAsync(stoppingToken);
            }

            failed.TryRemove(companyId, out _);
            while (!stoppingToken.IsCancellationRequested)
            {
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
            scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(companyId);
            await scope.ServiceProvider.GetRequiredService<EventBus>().PublishAsync(ev);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Data change of company {CompanyId} could not be published: {Payload}", companyId, payload);
        }
    }
}
