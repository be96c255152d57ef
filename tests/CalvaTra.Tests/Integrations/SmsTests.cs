/*
 * Checks the Twilio SMS integration in both directions for the test company. For outgoing
 * messages, a local server answers for the api.twilio.com host and ISMSService sends through it.
 * The test then reads the message back from that server's Messages resource to check the body,
 * both numbers and the status callback. For incoming messages, a form post to
 * /twilio/incoming/{company} must publish an SMSMessage on SmsService.ReceivedTopic, read here
 * through a subscription. An empty account id must make sending fail, and a status post must get
 * 200 with nothing listening.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using CalvaTra.API.SMS;
using CalvaTra.API.SMS.Models;
using CalvaTra.Core.Modules.Contacts.SMS.Services;
using CalvaTra.Integrations.SMS.Twilio;
using HotChocolate.Subscriptions;
using Microsoft.Extensions.DependencyInjection;
using StandIns;

namespace CalvaTra.Tests.Integrations;

[Collection("app")]
public class SmsTests(AppFixture app)
{
    /// <summary>
    /// Settings shared by the tests, where only the account id can vary, so the refusal test can
    /// pass an empty one. The account id and auth token match the Basic credentials the outgoing
    /// test uses to read the message back.
    /// </summary>
    private static TwilioConfig Config(string accountId = "AC0123456789") => new()
    {
        AccountId = accountId,
        AuthToken = "secret-token",
        DefaultPhoneNumber = "+15550001111",
        StatusCallbackURL = "http://127.0.0.1:9/twilio/status"
    };

    [Fact]
    public async Task TwilioSendsTheMessageToTheTwilioApi()
    {
        var companyId = await app.CompanyIdAsync();
        // Starts a local server with TwilioRestStandIn's routes for the api.twilio.com host; the
        // tuple gives its base url and the server itself, which is disposed when the test ends.
        var (url, server) = await app.StartStandInAsync(new TwilioRestStandIn().Map, "api.twilio.com");
        await using var _ = server;
        await using var __ = await app.EnableIntegrationAsync(companyId, "sms", "twilio", Config());

        await using var scope = app.CompanyScope(companyId);
        // "m-1" is the message id handed to the service; it becomes the last segment of the status
        // callback asserted below.
        var sent = await scope.ServiceProvider.GetRequiredService<ISMSService>().SendMessageAsync("+15552223333", "Your order is ready", "m-1", companyId);

        using var client = new HttpClient();
        // Reads the stored message with the same account id and auth token, sent as Basic
        // credentials in the account:token form the Twilio REST API uses.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("AC0123456789:secret-token")));
        var stored = JsonDocument.Parse(await client.GetStringAsync($"{url}/2010-04-01/Accounts/AC0123456789/Messages/{sent.SmsId}.json")).RootElement;
        Assert.Equal("Your order is ready", stored.GetProperty("body").GetString());
        Assert.Equal("+15552223333", stored.GetProperty("to").GetString());
        Assert.Equal("+15550001111", stored.GetProperty("from").GetString());
        Assert.Equal($"http://127.0.0.1:9/twilio/status/{companyId}/m-1", stored.GetProperty("status_callback").GetString());
    }

    [Fact]
    public async Task TwilioWithoutAccountRefusesToSend()
    {
        var companyId = await app.CompanyIdAsync();
        // No local server is started here, and the assertion expects the service's own message
        // rather than a transport error.
        await using var _ = await app.EnableIntegrationAsync(companyId, "sms", "twilio", Config(accountId: ""));

        await using var scope = app.CompanyScope(companyId);
        // ThrowsAsync needs the exact type, so only a plain Exception with this message passes.
        var error = await Assert.ThrowsAsync<Exception>(() => scope.ServiceProvider.GetRequiredService<ISMSService>().SendMessageAsync("+15552223333", "Hello", "m-2", companyId));

        Assert.Equal("Could not send message. Invalid account id or phone number.", error.Message);
    }

    [Fact]
    public async Task IncomingMessageWebhookReachesTheSmsSubscription()
    {
        var companyId = await app.CompanyIdAsync();
        var receiver = app.Services.GetRequiredService<ITopicEventReceiver>();
        // The subscription is opened and the first MoveNextAsync is started before the webhook is
        // posted, so the event the post publishes already has a reader waiting.
        await using var stream = await receiver.SubscribeAsync<SMSMessage>(SmsService.ReceivedTopic);
        // Bounds the wait: if nothing arrives in 20 seconds, the pending read is cancelled and the
        // test fails instead of hanging.
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        var received = stream.ReadEventsAsync().GetAsyncEnumerator(cancel.Token);
        var next = received.MoveNextAsync();

        // The form fields follow the names of Twilio's incoming-message webhook; the company id in
        // the path is what the published message must carry.
        var response = await app.CreateClient().PostAsync($"/twilio/incoming/{companyId}", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["AccountSid"] = "AC0123456789",
            ["SmsSid"] = "SM42",
            ["From"] = "+15552223333",
            ["To"] = "+15550001111",
            ["Body"] = "Is my trailer ready?",
            ["FromCity"] = "Springfield"
        }));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // Awaiting the read started before the post returns true once the published message
        // arrives.
        Assert.True(await next);
        Assert.Equal("Is my trailer ready?", received.Current.Body);
        Assert.Equal(companyId, received.Current.CompanyId);
        // FromCity is an optional field, and its arrival shows extra form fields are carried into
        // the message, not only the body and numbers.
        Assert.Equal("Springfield", received.Current.FromCity);
    }

    [Fact]
    public async Task StatusWebhookIsAcceptedWithoutAStatusListener()
    {
        // No subscription is opened for message status here; the post must still be answered with
        // 200.
        var response = await app.CreateClient().PostAsync($"/twilio/status/{await app.CompanyIdAsync()}/m-1",
            new FormUrlEncodedContent(new Dictionary<string, string> { ["MessageSid"] = "SM42", ["MessageStatus"] = "delivered" }));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
    }
}
