/*
 * Checks that the watcher for a registered legacy server notices its process starting. The test
 * copies /bin/sleep into a temporary folder under the server's application name and stores a
 * LegacyServer row for that folder. It then starts the copy and waits up to 30 seconds for this
 * server's event on the GetLegacyServersStatus topic. Finally it checks that the watcher reports
 * the server running and has a positive working-set sample. The finally block kills the process,
 * deletes the row and removes the folder.
 */
using System.Diagnostics;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Events;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Services;
using HotChocolate.Subscriptions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.LegacyServers;

[Collection("app")]
public class LegacyServerTests(AppFixture app)
{
    [Fact]
    public async Task WatcherReportsTheServerProcessStartingAndSamplesItsResources()
    {
        // The legacy server's application: a program that runs until it is stopped.
        var folder = Directory.CreateTempSubdirectory("legacy-server-").FullName;
        // The copied program then runs from the server's folder under the server's application
        // name; started with 120, it stays alive for two minutes.
        File.Copy("/bin/sleep", Path.Combine(folder, "cserve"));
        var server = new LegacyServer { Id = Guid.NewGuid().ToString(), Number = Random.Shared.Next(1000, 100000), Directory = folder, Application = "cserve", Name = "Watched server" };
        using (var scope = app.Services.CreateScope())
        {
            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            context.LegacyServers.Add(server);
            await context.SaveChangesAsync();
        }
        Process process = null;
        try
        {
            // Subscribed before the process starts, so the status event that follows has a reader;
            // events for other servers are skipped by the ServerId filter below.
            await using var statuses = await app.Services.GetRequiredService<ITopicEventReceiver>().SubscribeAsync<LegacyServerStatusEvent>("GetLegacyServersStatus");
            var watcher = app.Services.GetRequiredService<ServerManagerService>().GetRequiredService(server.Id);
            // Baseline: nothing runs from the folder yet, so the watcher must start out not
            // running.
            Assert.False(watcher.IsRunning);

            process = Process.Start(Path.Combine(folder, "cserve"), "120");
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            var status = await statuses.ReadEventsAsync().FirstAsync(s => s.ServerId == server.Id, timeout.Token);

            Assert.True(status.IsRunning);
            Assert.True(watcher.IsRunning);
            Assert.Contains(watcher.WorkingSetHistory, s => s.Value > 0);
        }
        finally
        {
            // Kills only the process this test started; process stays null if setup failed before
            // the start.
            process?.Kill();
            using var scope = app.Services.CreateScope();
            await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().LegacyServers.Where(s => s.Id == server.Id).ExecuteDeleteAsync();
            Directory.Delete(folder, true);
        }
    }
}
