namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Models
{
    /// <summary>
    /// The key sales are grouped by: the customer with its name and map coordinates.
    /// </summary>
    public record WorkOrderGroup(string CustomerId, string Name, double X, double Y);
}
