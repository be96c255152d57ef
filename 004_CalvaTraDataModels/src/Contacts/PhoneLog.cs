/*
 * Phone log record, identified only by a string id.
 */
namespace CalvaTra.DataModels.Contacts
{
    public class PhoneLog
    {
        public string Id { get; set; }
    }
}
