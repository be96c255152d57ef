/*
 * Adds a GraphQL mutation that sends a text message through SmsService for the caller's company
 * and returns the resulting SMSMessage, available only to callers passing the CompanyAdmin policy.
 */
using System.Threading.Tasks;
using CalvaTra.API.SMS.Models;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Contacts.SMS.Services;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Contacts.SMS
{
    [ExtendObjectType("Mutation")]
    public class SMSMutations
    {
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<SMSMessage> SmsSend(string to, string fromName, string toName, string message,
            [Service] SmsService smsService, [Service] IABCSession session)
        {
            // The company id comes from the session rather than from any client argument.
            var result = await smsService.SendMessageAsync(message, toName, to, session.CompanyId);

            return result;
        }
    }
}
