namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Inputs
{
    /// <summary>
    /// A commission rate for one category.
    /// </summary>
    public class SalespersonCommissionInput
    {
        public string? Category { get; init; }
        public string? Rate { get; init; }
    }
}
