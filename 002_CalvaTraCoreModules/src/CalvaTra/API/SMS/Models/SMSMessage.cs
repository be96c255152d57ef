using System;

namespace CalvaTra.API.SMS.Models
{
    /// <summary>
    /// A text message sent or received. Id is the program's own id of the message, SmsId the
    /// provider's.
    /// </summary>
    public class SMSMessage
    {
        public string Id { get; set; }
        public string SmsId { get; set; }
        public string AccountId { get; set; }
        public string CompanyId { get; set; }
        public string Body { get; set; }
        public DateTime Date { get; set; }
        public string From { get; set; }
        public string FromCity { get; set; }
        public string FromState { get; set; }
        public string FromZip { get; set; }
        public string FromCountry { get; set; }
        public string To { get; set; }
        public string ToCity { get; set; }
        public string ToState { get; set; }
        public string ToZip { get; set; }
        public string ToCountry { get; set; }
    }
}
