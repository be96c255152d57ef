/*
 * Sends SMS through Twilio and stores callbacks for status updates and incoming messages. Each
 * send reads the current TwilioConfig from the configuration factory, points the Twilio client at
 * the shared integration HttpClient, and creates the message with its own status callback URL. It
 * then returns an SMSMessage built from the inputs and Twilio's sid. The two callback methods only
 * assign the given delegates to TwilioInstance.
 */
using CalvaTra.API;
using CalvaTra.API.SMS;
using CalvaTra.API.SMS.Models;
using System;
using System.Threading.Tasks;
using Twilio;

namespace CalvaTra.Integrations.SMS.Twilio
{
    public class TwilioService : ISMSService
    {
        private readonly IntegrationConfigurationFactory configFactory;

        public static IFeatureDescriptor FeatureDescriptor => ISMSService.FeatureDescriptor;

        public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
                "twilio",
                "Twilio",
                "Send messages via Twilio.",
                "/images/integrations/twilio.png",
                typeof(TwilioConfig),
                typeof(TwilioService)
            );

        /// <summary>
        /// Instantiates the twilio message service.
        /// </summary>
        public TwilioService(IntegrationConfigurationFactory configFactory)
        {
            this.configFactory = configFactory;
        }

        public async Task<SMSMessage> SendMessageAsync(string phoneNumber, string message, string messageId, string companyId, string sourcePhoneNumber = null)
        {
            // The config is read on every send rather than at construction, so a changed
            // configuration applies from the next message.
            TwilioConfig config = configFactory.GetConfig<TwilioConfig>();
            if (string.IsNullOrEmpty(config.AccountId) || string.IsNullOrEmpty(config.DefaultPhoneNumber))
                throw new Exception("Could not send message. Invalid account id or phone number.");

            // TwilioClient holds static, process-wide state, so each send sets it up again with
            // the current credentials and a rest client that goes through the shared HttpClient.
            TwilioClient.Init(config.AccountId, config.AuthToken);
            TwilioClient.SetRestClient(new global::Twilio.Clients.TwilioRestClient(config.AccountId, config.AuthToken, httpClient: new global::Twilio.Http.SystemNetHttpClient(IntegrationServers.HttpClient)));
            // The status callback is base/companyId/messageId: base "B", company "7" and message
            // "42" give "B/7/42".
            var res = await global::Twilio.Rest.Api.V2010.Account.MessageResource.CreateAsync(
                to: new global::Twilio.Types.PhoneNumber(phoneNumber),
                from: new global::Twilio.Types.PhoneNumber(sourcePhoneNumber ?? config.DefaultPhoneNumber),
                body: message,
                statusCallback: new System.Uri(config.StatusCallbackURL + "/" + companyId + "/" + messageId)
            );

            // Date is the local time at send, and From uses the same fallback to the default
            // number as the Twilio request.
            return new SMSMessage
            {
                Id = messageId,
                SmsId = res.Sid,
                AccountId = config.AccountId,
                Body = message,
                CompanyId = companyId,
                From = sourcePhoneNumber ?? config.DefaultPhoneNumber,
                To = phoneNumber,
                Date = DateTime.Now
            };
        }

        public void OnMessageUpdate(Func<SMSStatusUpdate, string, Task> callback)
        {
            // A plain assignment, so a later registration replaces an earlier one.
            TwilioInstance.UpdateCallback = callback;
        }

        public void OnMessageReceived(Func<SMSMessage, string, Task> callback)
        {
            TwilioInstance.ReceivedCallback = callback;
        }
    }
}
