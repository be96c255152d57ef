/*
 * A credit card transaction record known only by a nullable string Id.
 */
namespace CalvaTra.DataModels.Deposits
{
    public class CreditCardTransaction
    {
        public string? Id { get; set; }
    }
}
