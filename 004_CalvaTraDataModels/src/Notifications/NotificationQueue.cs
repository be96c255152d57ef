/*
 * A notification queue entry known only by a nullable string Id.
 */
namespace CalvaTra.DataModels.Notifications
{
    public class NotificationQueue
    {
        public string? Id { get; set; }
    }
}
