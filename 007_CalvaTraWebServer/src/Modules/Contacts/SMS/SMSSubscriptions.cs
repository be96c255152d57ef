/*
 * Exposes a GraphQL subscription that passes each published SMSMessage event straight through to
 * subscribers who satisfy the CompanyAdmin policy.
 */
using CalvaTra.API.SMS.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Contacts.SMS
{
    [ExtendObjectType("Subscription")]
    public sealed class SMSSubscriptions
    {
        [Subscribe]
        [Authorize(Policy = "CompanyAdmin")]
        public SMSMessage Sms(
            [EventMessage] SMSMessage message) =>
            message;
    }
}
