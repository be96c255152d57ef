/*
 * Holds a single return group id string and has no behavior.
 */
namespace CalvaTra.WebServer.Areas.Rentals.Pages
{
    public class ReturnGroup
    {
        public string ReturnGroupId { get; set; }
    }
}
