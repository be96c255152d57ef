/*
 * Email messages, email accounts, attachments and a message log, each identified only by a string
 * id.
 */
namespace CalvaTra.DataModels.Contacts
{
    public class Email
    {
        public string Id { get; set; }
    }

    public class EmailAccount
    {
        public string Id { get; set; }
    }

    public class EmailAttachment
    {
        public string Id { get; set; }
    }

    public class MessageLog
    {
        public string Id { get; set; }
    }
}
