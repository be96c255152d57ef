/*
 * Body for the generic and app-token redirect endpoints, where Api requests a placeholder Data
 * payload.
 */
namespace CalvaTra.WebServer.Data.Models.AuthedRequests
{
    public class AuthedRedirectRequest
    {
        public string CramReportId { get; set; }
        public string Username { get; set; }
        public string Url { get; set; }
        public bool Api { get; set; }
    }
}
