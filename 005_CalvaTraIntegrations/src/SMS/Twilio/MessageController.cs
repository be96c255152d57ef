/*
 * Receives form-encoded webhook posts from Twilio and hands them to callbacks on TwilioInstance.
 * Status posts turn the MessageStatus field into a MessageProviderStatus. Incoming-message posts
 * copy form fields into an SMSMessage. Both routes carry the company id and pass it to the
 * callback alongside the data.
 */
using CalvaTra.API.SMS.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Twilio.AspNet.Core;

namespace CalvaTra.Integrations.SMS.Twilio
{
    [ApiController]
    [Route("twilio")]
    public class MessageController : TwilioController
    {
        /// <summary>
        /// Anonymous because the caller is the SMS provider; the route's id names the message whose
        /// status changed.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("status/{companyId}/{id}")]
        public async Task<IActionResult> StatusUpdate([FromRoute] string id, [FromRoute] string companyId)
        {
            // Unrecognised or missing values fall to Undefined, so "read" maps to Undefined.
            MessageProviderStatus status = Request.Form["MessageStatus"].ToString() switch
            {
                "accepted" => MessageProviderStatus.Accepted,
                "scheduled" => MessageProviderStatus.Scheduled,
                "queued" => MessageProviderStatus.Queued,
                "sending" => MessageProviderStatus.Sending,
                "sent" => MessageProviderStatus.Sent,
                "delivered" => MessageProviderStatus.Delivered,
                "undelivered" => MessageProviderStatus.Undelivered,
                "failed" => MessageProviderStatus.Failed,
                _ => MessageProviderStatus.Undefined,
            };

            // With no UpdateCallback registered, this awaits a completed task and still answers
            // 200.
            await (TwilioInstance.UpdateCallback?.Invoke(new SMSStatusUpdate(id, status), companyId) ?? Task.CompletedTask);
            return Ok();
        }

        [AllowAnonymous]
        [HttpPost("incoming/{companyId}")]
        public async Task<IActionResult> IncomingMessage([FromRoute] string companyId)
        {
            var body = Request.Form;

            SMSMessage message = new SMSMessage
            {
                AccountId = body["AccountSid"],
                Body = body["Body"],
                CompanyId = companyId,
                From = body["From"],
                FromCity = body["FromCity"],
                FromCountry = body["FromCountry"],
                FromState = body["FromState"],
                FromZip = body["FromZip"],
                SmsId = body["SmsSid"],
                To = body["To"],
                ToCity = body["ToCity"],
                ToCountry = body["ToCountry"],
                ToState = body["ToState"],
                ToZip = body["ToZip"]
            };

            // The 200 is sent only after the receive handler finishes.
            await TwilioInstance.ReceivedCallback(message, companyId);

            return Ok();
        }
    }
}
