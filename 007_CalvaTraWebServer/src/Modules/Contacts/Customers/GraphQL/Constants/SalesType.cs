namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Constants
{
    /// <summary>
    /// The documents customer sales are counted from.
    /// </summary>
    public enum SalesType
    {
        Invoice,
        WorkOrder
    }
}
