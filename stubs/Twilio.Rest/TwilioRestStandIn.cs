// Stand-in for Twilio's REST API (api.twilio.com) as far as the program uses it: sending a message
// and reading it back. A message is accepted from the account whose sid and auth token the request
// carries, kept, answered in Twilio's JSON, and its status is then reported to the message's status
// callback as Twilio does (sent, then delivered).
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace StandIns
{
    public class TwilioRestStandIn
    {
        private static readonly HttpClient Callbacks = new();

        private readonly ConcurrentDictionary<string, Dictionary<string, object>> messages = new();

        public void Map(IEndpointRouteBuilder endpoints)
        {
            endpoints.MapPost("/2010-04-01/Accounts/{accountSid}/Messages.json", async (string accountSid, HttpRequest request) =>
            {
                // Any non-empty auth token is accepted as long as the user name matches the sid in
                // the path, whereas Twilio checks the token against the account.
                if (!Authenticated(request, accountSid))
                    return Error(401, 20003, "Authenticate");

                var form = await request.ReadFormAsync();
                string to = form["To"], from = form["From"], body = form["Body"], statusCallback = form["StatusCallback"];
                // Any non-empty To and From are accepted, with no check of the phone-number
                // format. From is also required, though Twilio accepts a MessagingServiceSid in
                // its place.
                if (string.IsNullOrEmpty(to))
                    return Error(400, 21604, "A 'To' phone number is required.");
                if (string.IsNullOrEmpty(from))
                    return Error(400, 21603, "A 'From' phone number is required.");
                if (string.IsNullOrEmpty(body))
                    return Error(400, 21602, "Message body is required.");

                var sid = "SM" + Guid.NewGuid().ToString("N");
                var now = DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss +0000", CultureInfo.InvariantCulture);
                // num_segments counts 160 characters per segment for every body, so a
                // 320-character body gives 319 / 160 + 1 = 2. Twilio counts 153 characters per
                // segment once a GSM-7 body is split, which gives 3.
                var message = new Dictionary<string, object>
                {
                    ["sid"] = sid,
                    ["account_sid"] = accountSid,
                    ["api_version"] = "2010-04-01",
                    ["body"] = body,
                    ["date_created"] = now,
                    ["date_updated"] = now,
                    ["date_sent"] = null,
                    ["direction"] = "outbound-api",
                    ["error_code"] = null,
                    ["error_message"] = null,
                    ["from"] = from,
                    ["to"] = to,
                    ["messaging_service_sid"] = null,
                    ["num_media"] = "0",
                    ["num_segments"] = ((body.Length - 1) / 160 + 1).ToString(CultureInfo.InvariantCulture),
                    ["price"] = null,
                    ["price_unit"] = "USD",
                    ["status"] = "queued",
                    ["status_callback"] = statusCallback,
                    ["uri"] = $"/2010-04-01/Accounts/{accountSid}/Messages/{sid}.json",
                    ["subresource_uris"] = new Dictionary<string, string> { ["media"] = $"/2010-04-01/Accounts/{accountSid}/Messages/{sid}/Media.json" }
                };
                messages[sid] = message;

                if (!string.IsNullOrEmpty(statusCallback))
                    _ = ReportStatusAsync(message, statusCallback);

                return Results.Json(message, statusCode: 201);
            });

            endpoints.MapGet("/2010-04-01/Accounts/{accountSid}/Messages/{sid}.json", (string accountSid, string sid, HttpRequest request) =>
            {
                if (!Authenticated(request, accountSid))
                    return Error(401, 20003, "Authenticate");

                return messages.TryGetValue(sid, out var message) && (string)message["account_sid"] == accountSid
                    ? Results.Json(message)
                    : Error(404, 20404, $"The requested resource /2010-04-01/Accounts/{accountSid}/Messages/{sid}.json was not found");
            });
        }

        private async Task ReportStatusAsync(Dictionary<string, object> message, string statusCallback)
        {
            foreach (var status in new[] { "sent", "delivered" })
            {
                await Task.Delay(100);
                message["status"] = status;
                try
                {
                    await Callbacks.PostAsync(statusCallback, new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        ["MessageSid"] = (string)message["sid"],
                        ["SmsSid"] = (string)message["sid"],
                        ["AccountSid"] = (string)message["account_sid"],
                        ["From"] = (string)message["from"],
                        ["To"] = (string)message["to"],
                        ["MessageStatus"] = status,
                        ["SmsStatus"] = status
                    }));
                }
                catch (Exception)
                {
                    // Twilio gives up on a callback it cannot deliver, too.
                }
            }
        }

        private static bool Authenticated(HttpRequest request, string accountSid)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Basic "))
                return false;

            var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header["Basic ".Length..])).Split(':', 2);
            return credentials.Length == 2 && credentials[0] == accountSid && credentials[1] != "";
        }

        private static IResult Error(int status, int code, string message)
        {
            return Results.Json(new { code, message, more_info = $"https://www.twilio.com/docs/errors/{code}", status }, statusCode: status);
        }
    }
}
