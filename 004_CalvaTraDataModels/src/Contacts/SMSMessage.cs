/*
 * SMS messages, each with an id and a viewed flag, and SMS configuration records identified by id.
 */
namespace CalvaTra.DataModels.Contacts
{
    public class SMSMessage
    {
        public string Id { get; set; }
        public bool WasViewed { get; set; }
    }

    public class SMSConfig
    {
        public string Id { get; set; }
    }
}
