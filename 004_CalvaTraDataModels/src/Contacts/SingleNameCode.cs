/*
 * Single name code record and its posted form, each identified only by a string id.
 */
namespace CalvaTra.DataModels.Contacts
{
    public class SingleNameCode
    {
        public string Id { get; set; }
    }

    public class SingleNameCodePosted
    {
        public string Id { get; set; }
    }
}
