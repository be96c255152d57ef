namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Inputs
{
    public class CustomerUpdatePartialInput : CustomerInputBase
    {
        /// <summary>
        /// Hides the base Name with a nullable one so a partial update can omit the name.
        /// </summary>
        public new string? Name { get; init; } = null;
        public string Id { get; init; } = string.Empty;
    }
}
