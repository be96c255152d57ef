// Stand-in for the previous version's server (version 16), a host program that cannot be had here:
// its sign-in pages and the three GraphQL operations the V16 client sends (legacyServers,
// companyDelete, legacyServerDelete), answered from the servers and companies the stand-in keeps.
// The previous version's accounts are in its database, which the stand-in does not read: a sign-in
// is accepted for any name and password posted with a form token the stand-in issued, and the
// GraphQL operations answer only a signed-in caller.
using System.Collections.Concurrent;
using HotChocolate;
using HotChocolate.AspNetCore;
using HotChocolate.Types;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace StandIns.Version16
{
    /// <summary>
    /// What the stand-in keeps: the legacy servers (id and whether the server runs), the companies,
    /// the form tokens it issued and the sessions it signed in.
    /// </summary>
    public class Version16ServerState
    {
        public const string SessionCookie = "V16Session";

        public ConcurrentDictionary<string, bool> LegacyServers { get; } = new();
        public ConcurrentDictionary<string, string> Companies { get; } = new();
        public ConcurrentDictionary<string, string> Sessions { get; } = new();
        internal ConcurrentDictionary<string, bool> FormTokens { get; } = new();

        internal bool IsSignedIn(HttpContext context)
            => context.Request.Cookies.TryGetValue(SessionCookie, out var session) && Sessions.ContainsKey(session);
    }

    public static class Version16StandIn
    {
        /// <summary>
        /// Starts the stand-in on the address given (e.g. "http://127.0.0.1:5016"): GraphQL at
        /// /graphql, the sign-in forms at /identity/account/register and /identity/account/login.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url, Version16ServerState state)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton(state);
            builder.Services.AddHttpContextAccessor();
            builder.Services
                .AddGraphQLServer()
                .AddQueryType<Version16Query>()
                .AddMutationType<Version16Mutation>()
                // The schema is built at start, not by the first request, which the client gives little time.
                .InitializeOnStartup();

            var app = builder.Build();
            app.MapGet("/identity/account/register", () =>
            {
                var token = Guid.NewGuid().ToString("N");
                state.FormTokens[token] = true;
                return Results.Content($"<form method=\"post\"><input name=\"__RequestVerificationToken\" type=\"hidden\" value=\"{token}\" /></form>", "text/html");
            });
            app.MapPost("/identity/account/register", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                var valid = TakeToken(state, form["__RequestVerificationToken"])
                            && !string.IsNullOrEmpty(form["Input.Username"])
                            && !string.IsNullOrEmpty(form["Input.Password"])
                            && form["Input.Password"] == form["Input.ConfirmPassword"];
                return valid ? Results.Ok() : Results.BadRequest();
            });
            app.MapPost("/identity/account/login", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                if (!TakeToken(state, form["__RequestVerificationToken"]) || string.IsNullOrEmpty(form["Input.Username"]) || string.IsNullOrEmpty(form["Input.Password"]))
                {
                    return Results.BadRequest();
                }

                var session = Guid.NewGuid().ToString("N");
                state.Sessions[session] = form["Input.Username"];
                context.Response.Cookies.Append(Version16ServerState.SessionCookie, session);
                return Results.Ok();
            });
            // No GraphQL tool: its page is fetched from the internet, which the client's short-timed
            // ping (a GET of /graphql) would wait for.
            app.MapGraphQL().WithOptions(new GraphQLServerOptions { Tool = { Enable = false } });
            await app.StartAsync();
            return app;
        }

        private static bool TakeToken(Version16ServerState state, string token)
            => !string.IsNullOrEmpty(token) && state.FormTokens.TryRemove(token, out _);
    }

    internal static class Version16Session
    {
        internal static void Require(Version16ServerState state, IHttpContextAccessor accessor)
        {
            if (accessor.HttpContext == null || !state.IsSignedIn(accessor.HttpContext))
            {
                throw new GraphQLException("The current user is not authorized to access this resource.");
            }
        }
    }

    public class Version16Query
    {
        [GraphQLNonNullType]
        public List<LegacyServer> LegacyServers([Service] Version16ServerState state, [Service] IHttpContextAccessor accessor)
        {
            Version16Session.Require(state, accessor);
            return state.LegacyServers.Select(s => new LegacyServer { Id = s.Key, Service = new ServerService { IsRunning = s.Value } }).ToList();
        }
    }

    public class Version16Mutation
    {
        [GraphQLNonNullType]
        public CompanyDeleteStatus CompanyDelete(string id, bool deleteDatabase, [Service] Version16ServerState state, [Service] IHttpContextAccessor accessor)
        {
            Version16Session.Require(state, accessor);
            if (!state.Companies.TryRemove(id, out _))
            {
                throw new GraphQLException($"The company {id} was not found.");
            }

            return new CompanyDeleteStatus { CompanyId = id };
        }

        public bool LegacyServerDelete(LegacyServerDeleteInput input, [Service] Version16ServerState state, [Service] IHttpContextAccessor accessor)
        {
            Version16Session.Require(state, accessor);
            if (!state.LegacyServers.TryRemove(input.Id, out _))
            {
                throw new GraphQLException($"The legacy server {input.Id} was not found.");
            }

            return true;
        }
    }

    public class LegacyServer
    {
        public string Id { get; set; }
        [GraphQLNonNullType]
        public ServerService Service { get; set; }
    }

    public class ServerService
    {
        public bool IsRunning { get; set; }
    }

    public class CompanyDeleteStatus
    {
        public string CompanyId { get; set; }
    }

    public class LegacyServerDeleteInput
    {
        public string Id { get; set; }
        public bool DeleteFiles { get; set; }
    }
}
