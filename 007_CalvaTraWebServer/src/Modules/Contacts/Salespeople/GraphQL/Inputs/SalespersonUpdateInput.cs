/*
 * Shared salesperson fields plus the id of the salesperson to change.
 */
namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Inputs
{
    public class SalespersonUpdateInput : SalespersonInputBase
    {
        public string Id { get; init; } = string.Empty;
    }
}
