namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// Which notes of a rental are written: the delivery driver's, the pickup driver's or the
    /// rental's own.
    /// </summary>
    public enum NoteTypes
    {
        Delivery,
        Pickup,
        Rental
    }
}
