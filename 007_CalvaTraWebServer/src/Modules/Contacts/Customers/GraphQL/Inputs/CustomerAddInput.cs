namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Inputs
{
    /// <summary>
    /// Input for creating a customer; its id comes from the code generator.
    /// </summary>
    public class CustomerAddInput : CustomerInputBase
    {
    }
}
