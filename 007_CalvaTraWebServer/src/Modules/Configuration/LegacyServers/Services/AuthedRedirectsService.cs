using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using CalvaTra.WebServer.Data.Models.AuthedRequests;
using Microsoft.AspNetCore.WebUtilities;

namespace CalvaTra.WebServer.Modules.Configuration.LegacyServers.Services
{
    /// <summary>
    /// One-time redirects a legacy server hands to its user: each signs that user in to one company
    /// and leads to one address. A redirect is held in memory for a short while and can be redeemed
    /// once.
    /// </summary>
    public class AuthedRedirectsService
    {
        public static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(1);

        private readonly ConcurrentDictionary<string, AuthedRedirect> redirects = new();

        public AuthedRedirect Add(string url, string username, string companyId, object data = null)
        {
            RemoveExpired();

            var redirect = new AuthedRedirect
            {
                Id = WebEncoders.Base64UrlEncode(RandomNumberGenerator.GetBytes(32)),
                Expires = DateTime.UtcNow + Lifetime,
                Url = url,
                Username = username,
                CompanyId = companyId,
                Data = data
            };
            redirects[redirect.Id] = redirect;
            return redirect;
        }

        /// <summary>
        /// Redeems a redirect: it is removed, and returned unless it has expired.
        /// </summary>
        public AuthedRedirect GetById(string id)
        {
            if (!redirects.TryRemove(id, out var redirect) || redirect.Expires <= DateTime.UtcNow)
            {
                return null;
            }
            return redirect;
        }

        /// <summary>
        /// A new redirect to the same place for the same user and company, with a fresh lifetime.
        /// </summary>
        public AuthedRedirect Clone(AuthedRedirect redirect)
        {
            return Add(redirect.Url, redirect.Username, redirect.CompanyId, redirect.Data);
        }

        private void RemoveExpired()
        {
            foreach (var entry in redirects)
            {
                if (entry.Value.Expires <= DateTime.UtcNow)
                {
                    redirects.TryRemove(entry.Key, out _);
                }
            }
        }
    }
}
