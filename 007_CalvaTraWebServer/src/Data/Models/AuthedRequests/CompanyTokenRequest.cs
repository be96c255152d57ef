/*
 * Names the acting user and the company section for a company-page redirect.
 */
namespace CalvaTra.WebServer.Data.Models.AuthedRequests
{
    public class CompanyTokenRequest
    {
        public string Username { get; set; }
        public string Section { get; set; }
    }
}
