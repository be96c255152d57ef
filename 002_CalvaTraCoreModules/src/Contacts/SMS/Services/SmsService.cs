using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.SMS;
using CalvaTra.API.SMS.Models;
using CalvaTra.Core.Configuration.Database;
using HotChocolate.Subscriptions;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Contacts.SMS.Services
{
    /// <summary>
    /// Sends text messages for a company through the SMS integration, and publishes every message
    /// the integration receives to the "Sms" subscription topic.
    /// </summary>
    public class SmsService
    {
        /// <summary>
        /// The topic of the sms subscription.
        /// </summary>
        public const string ReceivedTopic = "Sms";

        private readonly ISMSService smsService;
        private readonly ICompanyDbContextFactory companyDbContextFactory;
        private readonly ApplicationDbContext applicationDbContext;

        public SmsService(ISMSService smsService, ITopicEventSender eventSender,
            ICompanyDbContextFactory companyDbContextFactory, ApplicationDbContext applicationDbContext)
        {
            this.smsService = smsService;
            this.companyDbContextFactory = companyDbContextFactory;
            this.applicationDbContext = applicationDbContext;

            // A company without an SMS integration has no service: nothing is received, and
            // sending fails.
            smsService?.OnMessageReceived((message, companyId) => eventSender.SendAsync(ReceivedTopic, message).AsTask());
        }

        /// <summary>
        /// Sends the message to the phone number under a new message id and returns it as sent.
        /// "{companyShortName}" in the text becomes the company's short name and "{baseUrl}" its
        /// public URL. The name of the recipient, the sending user and the record the message is
        /// about do not reach the provider.
        /// </summary>
        public async Task<SMSMessage> SendMessageAsync(string message, string toName, string to, string companyId,
            string from = null, string userName = null, string entityType = null, string entityId = null)
        {
            if (message.Contains("{companyShortName}"))
            {
                await using var context = companyDbContextFactory.CreateDbContextFromCompanyId(companyId);
                var shortName = await context.SystemSetup.AsNoTracking()
                    .Where(s => s.Id == "#")
                    .Select(s => s.ShortName)
                    .FirstOrDefaultAsync();
                message = message.Replace("{companyShortName}", shortName);
            }

            if (message.Contains("{baseUrl}"))
            {
                var publicUrl = await applicationDbContext.Companies.AsNoTracking()
                    .Where(c => c.Id == companyId)
                    .Select(c => c.PublicUrl)
                    .FirstOrDefaultAsync();
                message = message.Replace("{baseUrl}", publicUrl?.TrimEnd('/'));
            }

            return await smsService.SendMessageAsync(to, message, Guid.NewGuid().ToString(), companyId, from);
        }
    }
}
