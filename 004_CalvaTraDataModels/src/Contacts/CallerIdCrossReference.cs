/*
 * Caller-id cross-reference record, identified only by a string id.
 */
namespace CalvaTra.DataModels.Contacts
{
    public class CallerIdCrossReference
    {
        public string Id { get; set; }
    }
}
