namespace CalvaTra.DataModels.Payments
{
    /// <summary>
    /// The payment models' namespace, imported by the ledger models.
    /// </summary>
    internal static class PaymentModels
    {
    }
}
