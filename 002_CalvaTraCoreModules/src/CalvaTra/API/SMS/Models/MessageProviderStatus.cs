namespace CalvaTra.API.SMS.Models
{
    /// <summary>
    /// Delivery status of a message as the provider reports it.
    /// </summary>
    public enum MessageProviderStatus
    {
        Undefined,
        Accepted,
        Scheduled,
        Queued,
        Sending,
        Sent,
        Delivered,
        Undelivered,
        Failed
    }
}
