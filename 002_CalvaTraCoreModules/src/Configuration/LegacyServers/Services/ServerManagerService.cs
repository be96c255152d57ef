using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Lib.Events;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Events;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.Services
{
    /// <summary>
    /// The legacy servers of the application database, with one process watcher per server,
    /// started the first time the server is asked for.
    /// </summary>
    public class ServerManagerService
    {
        private readonly IDbContextFactory<ApplicationDbContext> factory;
        private readonly IServiceScopeFactory scopeFactory;
        private readonly IConfiguration configuration;
        private readonly ILogger<ServerManagerService> logger;
        private readonly Dictionary<string, ServerService> services = new Dictionary<string, ServerService>();

        public ServerManagerService(IDbContextFactory<ApplicationDbContext> factory, IServiceScopeFactory scopeFactory, IConfiguration configuration, ILogger<ServerManagerService> logger)
        {
            this.factory = factory;
            this.scopeFactory = scopeFactory;
            this.configuration = configuration;
            this.logger = logger;
        }

        /// <summary>
        /// The process watcher of a legacy server; throws when no server has that id.
        /// </summary>
        public ServerService GetRequiredService(string serverId)
        {
            lock (services)
            {
                if (!services.TryGetValue(serverId, out var service))
                {
                    using var context = factory.CreateDbContext();
                    var server = context.LegacyServers.AsNoTracking().FirstOrDefault(s => s.Id == serverId)
                                 ?? throw new InvalidOperationException($"Legacy server {serverId} was not found.");
                    service = new ServerService(server, configuration["urls"]?.Split(';').FirstOrDefault(), PublishStatusAsync);
                    services.Add(serverId, service);
                }

                return service;
            }
        }

        public async Task<List<LegacyServer>> GetAllAsync()
        {
            await using var context = await factory.CreateDbContextAsync();
            return await context.LegacyServers.AsNoTracking().ToListAsync();
        }

        /// <summary>
        /// Adds a legacy server and reports it, so that its OpenID client is made.
        /// </summary>
        public async Task<LegacyServer> CreateAsync(LegacyServer server)
        {
            await using (var context = await factory.CreateDbContextAsync())
            {
                context.LegacyServers.Add(server);
                await context.SaveChangesAsync();
            }

            await PublishAsync(new LegacyServerChangeEvent { EventType = EntityEventTypes.Insert, Server = server });
            return server;
        }

        private async Task PublishAsync<TEvent>(TEvent ev) where TEvent : libc.eventbus.Types.IEvent
        {
            using var scope = scopeFactory.CreateScope();
            await scope.ServiceProvider.GetRequiredService<EventBus>().PublishAsync(ev);
        }

        /// <summary>
        /// Status changes come from the watchers' timers, where a failure has no caller to go to.
        /// </summary>
        private async Task PublishStatusAsync(LegacyServerStatusEvent ev)
        {
            try
            {
                await PublishAsync(ev);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Publishing the status of legacy server {ServerId} failed.", ev.ServerId);
            }
        }
    }
}
