/*
 * Stored record of one issued redirect: the Id placed in the returned link, its expiry, the target
 * URL, the acting user and company, and an optional payload such as report data.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.WebServer.Data.Models.AuthedRequests
{
    public class AuthedRedirect
    {
        [Required]
        public string Id { get; set; }

        public DateTime Expires { get; set; }

        [Required]
        public string Url { get; set; }

        [Required]
        public string Username { get; set; }

        [Required]
        public string CompanyId { get; set; }

        public dynamic Data { get; set; }
    }
}
