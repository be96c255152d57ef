// Stand-in for the Galaxy licence server, which cannot be had here: a GraphQL server (HTTP and the
// "graphql-ws" WebSocket protocol) with the three operations the Galaxy client sends. It refuses
// every one, naming the server, version or companies the request gave, so no licence key is ever
// issued and no server is ever assigned.
using HotChocolate;
using HotChocolate.Execution;
using HotChocolate.Types;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace StandIns.Galaxy
{
    public static class GalaxyStandIn
    {
        /// <summary>
        /// Starts the stand-in on the address given (e.g. "http://127.0.0.1:5091"); GraphQL is
        /// served at /graphql.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            builder.Services
                .AddGraphQLServer()
                .AddQueryType<GalaxyQuery>()
                .AddMutationType<GalaxyMutation>()
                .AddSubscriptionType<GalaxySubscription>()
                .AddInMemorySubscriptions()
                // The schema is built at start, not by the first request, which the client gives little time.
                .InitializeOnStartup();

            var app = builder.Build();
            app.UseWebSockets();
            app.MapGraphQL();
            await app.StartAsync();
            return app;
        }
    }

    public class GalaxyQuery
    {
        public string Version() => "stand-in";
    }

    public class GalaxyMutation
    {
        [GraphQLNonNullType]
        public List<string> MachineKeysGenerate(string serverVersion)
            => throw new GraphQLException($"No licence keys are issued to this server (version {serverVersion}): it is not assigned to a licence.");

        public bool CompanyLocalNameUpdate(List<CompanyLocalNameInput> input)
            => throw new GraphQLException($"The companies {string.Join(", ", input.Select(c => c.LocalName))} are not licensed to this server.");
    }

    public class GalaxySubscription
    {
        public ValueTask<ISourceStream<KeyReadyEvent>> SubscribeToKeyRequest(ServerInfoInput serverInfo)
            => throw new GraphQLException($"The server {serverInfo.Name} (machine {serverInfo.MachineId}, version {serverInfo.Version}) is not assigned to a licence.");

        [Subscribe(With = nameof(SubscribeToKeyRequest))]
        [GraphQLNonNullType]
        public KeyReadyEvent KeyRequest(ServerInfoInput serverInfo, [EventMessage] KeyReadyEvent message) => message;
    }

    public class KeyReadyEvent
    {
        public bool IsReady { get; set; }
        public string Secret { get; set; }
    }

    public class ServerInfoInput
    {
        public string MachineId { get; set; }
        public string Version { get; set; }
        public string Name { get; set; }
        public List<CompanyInfoInput> Companies { get; set; }
    }

    public class CompanyInfoInput
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class CompanyLocalNameInput
    {
        public Guid? Id { get; set; }
        public string LocalName { get; set; }
        public Guid LocalId { get; set; }
    }
}
