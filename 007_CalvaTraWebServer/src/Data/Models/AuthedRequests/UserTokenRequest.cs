/*
 * The acting user, plus the user whose authorization page is opened.
 */
namespace CalvaTra.WebServer.Data.Models.AuthedRequests
{
    public class UserTokenRequest
    {
        public string Username { get; set; }
        public string EditUsername { get; set; }
    }
}
