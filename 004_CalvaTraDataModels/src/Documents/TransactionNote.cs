/*
 * A note tied to a transaction by its TableName and TransactionId, with an optional Group.
 */
namespace CalvaTra.DataModels.Documents
{
    public class TransactionNote
    {
        public string? Id { get; set; }
        public string? TableName { get; set; }
        public string? TransactionId { get; set; }
        public string? Group { get; set; }
    }
}
