// Starts the stand-ins of stubs/ for the program's start: each outside server on the address that
// 007's appsettings.json points the program at, and a WooCommerce store on 127.0.0.1:5105 (the
// store URL to give the WooCommerce integration). Runs until stopped.
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using StandIns;
using StandIns.Galaxy;
using StandIns.Version16;

var settings = new ConfigurationBuilder().AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json")).Build();
string Address(string url) => new Uri(url).GetLeftPart(UriPartial.Authority);

var here = new HereStandIn();
var standIns = new Dictionary<string, Action<IEndpointRouteBuilder>>
{
    ["api.twilio.com"] = new TwilioRestStandIn().Map,
    ["maps.googleapis.com"] = new GoogleGeocodingStandIn().Map,
    ["discover.search.hereapi.com"] = here.Map,
    ["account.api.here.com"] = here.Map,
    ["usage.bam.api.here.com"] = here.Map,
    ["www.melissa.com"] = new MelissaStandIn().Map
};
foreach (var server in settings.GetSection("Integrations:Servers").GetChildren().GroupBy(s => s.Value))
{
    await StandInServer.StartAsync(standIns[server.First().Key], new Uri(server.Key).Port);
    Console.WriteLine($"{string.Join(", ", server.Select(s => s.Key))}: {server.Key}");
}
await using var galaxy = await GalaxyStandIn.StartAsync(Address(settings["Galaxy:Url"]));
await using var previousVersion = await Version16StandIn.StartAsync(Address(settings["Version16:Url"]), new Version16ServerState());
await StandInServer.StartAsync(new WooCommerceStandIn().Map, 5105);
Console.WriteLine($"Galaxy: {settings["Galaxy:Url"]}, previous version: {settings["Version16:Url"]}, WooCommerce store: http://127.0.0.1:5105");
// Ctrl+C or a stop signal ends the Galaxy host, and the program with it.
await galaxy.WaitForShutdownAsync();
