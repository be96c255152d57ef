/*
 * Report redirect request: the Cram report id, output mode, raw parameter string, acting user and
 * an optional print channel override.
 */
namespace CalvaTra.WebServer.Data.Models.AuthedRequests
{
    public class ReportTokenRequest
    {
        public string CramReportId { get; set; }
        public string Output { get; set; }
        public string Parameters { get; set; }
        public string Username { get; set; }
        public int? PrintChannelId { get; set; }
    }
}
