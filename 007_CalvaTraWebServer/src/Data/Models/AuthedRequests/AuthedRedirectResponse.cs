/*
 * Returned to the caller: the expiry and the /AuthedRedirects link to hand out.
 */
using System;

namespace CalvaTra.WebServer.Data.Models.AuthedRequests
{
    public class AuthedRedirectResponse
    {
        public DateTime Expires { get; set; }
        public string Url { get; set; }
    }
}
