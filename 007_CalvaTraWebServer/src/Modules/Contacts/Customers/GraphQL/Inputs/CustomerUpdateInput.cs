/*
 * Shared customer input fields plus an id, for a full update.
 */
namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Inputs
{
    public class CustomerUpdateInput : CustomerInputBase
    {
        public string Id { get; init; } = string.Empty;
    }
}
