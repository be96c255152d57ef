/*
 * Reads and writes the company id cookie named by ABCSession.CompanyIdCookie, and reads request
 * headers as strings; AppendCompanyIdCookie sets the value that GetCompanyId reads back on later
 * requests.
 */
using CalvaTra.Core.Configuration.Session;
using Microsoft.AspNetCore.Http;

namespace CalvaTra.WebServer.Lib.Extensions
{
    public static class HttpExtensions
    {
        /// <summary>
        /// The company the request works in: the company-id cookie the session reads.
        /// </summary>
        public static string GetCompanyId(this HttpRequest request) => request.Cookies[ABCSession.CompanyIdCookie];

        public static string GetCompanyId(this HttpContext context) => context.Request.GetCompanyId();

        public static string GetHeaderString(this HttpRequest request, string name) => request.Headers[name].ToString();

        public static void AppendCompanyIdCookie(this HttpResponse response, string companyId)
        {
            // HttpOnly hides the cookie from page scripts, and IsEssential lets it be set even
            // under a cookie-consent policy.
            response.Cookies.Append(ABCSession.CompanyIdCookie, companyId, new CookieOptions { HttpOnly = true, IsEssential = true });
        }
    }
}
