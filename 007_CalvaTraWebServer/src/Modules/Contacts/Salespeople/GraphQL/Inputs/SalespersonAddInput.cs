namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Inputs
{
    /// <summary>
    /// Input for creating a salesperson; its id comes from the code generator.
    /// </summary>
    public class SalespersonAddInput : SalespersonInputBase
    {
    }
}
