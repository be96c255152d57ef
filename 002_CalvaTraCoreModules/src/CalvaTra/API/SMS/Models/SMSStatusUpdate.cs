namespace CalvaTra.API.SMS.Models
{
    /// <summary>
    /// A new delivery status of the message with the given id.
    /// </summary>
    public record SMSStatusUpdate(string Id, MessageProviderStatus Status);
}
