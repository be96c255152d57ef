/*
 * Tests sending and receiving text messages with the twilio sms integration enabled. The test
 * opens the sms subscription first and keeps its event stream open. It then sends a message
 * through smsSend and checks the stored short name replaced the template placeholder. Last, it
 * posts an incoming message to the company's webhook and reads the event stream until the first
 * data line, which must carry that message.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Integrations.SMS.Twilio;
using CalvaTra.Tests.Integrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using StandIns;

namespace CalvaTra.Tests.Contacts;

/// <summary>
/// Text messages sent through the smsSend field and received on the sms subscription, with Twilio
/// served by its stand-in.
/// </summary>
[Collection("app")]
public class MessagingTests(AppFixture app)
{
    [Fact]
    public async Task MessageIsSentAndAReceivedOneReachesTheSubscription()
    {
        var (token, company) = await app.AdminAsync();
        var (url, server) = await app.StartStandInAsync(new TwilioRestStandIn().Map, "api.twilio.com");
        await using var _ = server;
        // The account id and default number here are the same values the incoming form below sends
        // as AccountSid and To.
        await using var __ = await app.EnableIntegrationAsync(company, "sms", "twilio", new TwilioConfig
        {
            AccountId = "AC42", AuthToken = "token", DefaultPhoneNumber = "+15550001111", StatusCallbackURL = "http://127.0.0.1:9/twilio/status"
        });
        // The subscription is opened before anything is sent, so it is already listening when the
        // incoming message is posted.
        var client = app.CreateClient();
        using var subscribe = new HttpRequestMessage(HttpMethod.Post, "/graphql") { Content = JsonContent.Create(new { query = "subscription { sms { body from companyId } }" }) };
        subscribe.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        // The CompanyId cookie names the company, as the company argument does for GraphQLAsync.
        subscribe.Headers.Add("Cookie", $"CompanyId={company}");
        // Asking for text/event-stream makes the subscription answer as server-sent events.
        subscribe.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));
        // ResponseHeadersRead lets SendAsync return once the headers arrive, leaving the body open
        // to be read as events come in.
        using var stream = await client.SendAsync(subscribe, HttpCompletionOption.ResponseHeadersRead);
        var events = new StreamReader(await stream.Content.ReadAsStreamAsync());

        var sent = (await app.GraphQLAsync("""
            mutation { smsSend(to: "+15552223333", fromName: "Office", toName: "Pat", message: "Hello from {companyShortName}") { smsId body to } }
            """, null, token, company)).Data().GetProperty("smsSend");
        using (var scope = app.Services.CreateScope())
        {
            await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
            // The short name is read from the SystemSetup row with id "#", and the sent body must
            // equal the template with that name put in place of {companyShortName}.
            var shortName = (await context.SystemSetup.SingleAsync(s => s.Id == "#")).ShortName;
            Assert.Equal($"Hello from {shortName}", sent.GetProperty("body").GetString());
        }
        Assert.StartsWith("SM", sent.GetProperty("smsId").GetString());

        await client.PostAsync($"/twilio/incoming/{company}", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["AccountSid"] = "AC42", ["SmsSid"] = "SM7", ["From"] = "+15552223333", ["To"] = "+15550001111", ["Body"] = "Thanks!"
        }));
        // ReadLineAsync throws once the 20 seconds pass. If the stream ends first, line is null
        // and the slice below fails the test.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        string line;
        // Skips every line before the first one that starts with "data:".
        while ((line = await events.ReadLineAsync(timeout.Token)) != null && !line.StartsWith("data:"))
        {
        }
        // Cuts off the "data:" prefix and parses the rest, whose data.sms holds the received
        // message.
        var received = JsonDocument.Parse(line!["data:".Length..]).RootElement.GetProperty("data").GetProperty("sms");
        Assert.Equal(("Thanks!", "+15552223333", company), (received.GetProperty("body").GetString(), received.GetProperty("from").GetString(), received.GetProperty("companyId").GetString()));
    }
}
