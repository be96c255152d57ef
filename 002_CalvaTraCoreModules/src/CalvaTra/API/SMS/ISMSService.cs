using System;
using System.Threading.Tasks;
using CalvaTra.API.SMS.Models;

namespace CalvaTra.API.SMS
{
    /// <summary>
    /// Sends text messages and reports their delivery status and the messages received.
    /// </summary>
    public interface ISMSService
    {
        static IFeatureDescriptor FeatureDescriptor => new FeatureDescriptor(
            "sms",
            "SMS",
            "Send and receive text messages.",
            "SMS",
            false
        );

        Task<SMSMessage> SendMessageAsync(string phoneNumber, string message, string messageId, string companyId, string sourcePhoneNumber = null);

        /// <summary>
        /// The callback gets the status update and the company id.
        /// </summary>
        void OnMessageUpdate(Func<SMSStatusUpdate, string, Task> callback);

        /// <summary>
        /// The callback gets the received message and the company id.
        /// </summary>
        void OnMessageReceived(Func<SMSMessage, string, Task> callback);
    }
}
