/*
 * Data shapes for HERE Maps replies: a token response with its lifetime and type, and a paged
 * usage report whose items give per-feature usage and billable amounts.
 */
using System;

namespace CalvaTra.Integrations.Here.Models
{
    public class HereMapsAuthorization
    {
        public int expires_in { get; set; }
        public string access_token { get; set; } = string.Empty;
        public string token_type { get; set; } = string.Empty;
    }

    public class HereMapsUsage
    {
        public int total { get; set; }
        public int limit { get; set; }
        public int nextOffset { get; set; }
        public int lastOffset { get; set; }
        /// <summary>
        /// Starts as an empty array, so a report built without items can still be enumerated with
        /// no null check.
        /// </summary>
        public HereMapsUsageItem[] items { get; set; } = Array.Empty<HereMapsUsageItem>();
    }

    public class HereMapsUsageItem
    {
        /// <summary>
        /// The string fields of these models all start empty rather than null.
        /// </summary>
        public string realmId { get; set; } = string.Empty;
        public string featureId { get; set; } = string.Empty;
        public string category { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string valueDriver { get; set; } = string.Empty;
        public float usageValue { get; set; }
        public float billableValue { get; set; }
    }
}
