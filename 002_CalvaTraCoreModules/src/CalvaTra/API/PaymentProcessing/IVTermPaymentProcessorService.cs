namespace CalvaTra.API.PaymentProcessing
{
    /// <summary>
    /// A payment processor with a virtual terminal: Url gives the terminal page for charging the
    /// amount of a transaction.
    /// </summary>
    public interface IVTermPaymentProcessorService
    {
        static IFeatureDescriptor FeatureDescriptor => new FeatureDescriptor(
            "payment_processing",
            "Payment Processing",
            "Process card payments through a virtual terminal.",
            "Payment Processing",
            false
        );

        string Url(string transactionId, decimal amount);
        string ProcessorId();
    }
}
