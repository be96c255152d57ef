/*
 * Twilio settings read for each message; StatusCallbackURL is a base to which the company and
 * message ids are appended.
 */
using CalvaTra.API;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Integrations.SMS.Twilio
{
    public class TwilioConfig
    {
        public string AccountId { get; set; }
        public string AuthToken { get; set; }
        public string DefaultPhoneNumber { get; set; }
        public string StatusCallbackURL { get; set; }
    }
}
