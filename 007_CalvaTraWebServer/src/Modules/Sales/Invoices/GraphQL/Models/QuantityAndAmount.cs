namespace CalvaTra.WebServer.Modules.Sales.Invoices.GraphQL.Models
{
    /// <summary>
    /// Quantity and amount sold of one item or general ledger account.
    /// </summary>
    public class QuantityAndAmount
    {
        public QuantityAndAmount(string name, string description, decimal? quantity, decimal? amount)
        {
            Name = name;
            Description = description;
            Quantity = quantity;
            Amount = amount;
        }

        public string? Name { get; set; }
        public string? Description { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? Amount { get; set; }
    }
}
