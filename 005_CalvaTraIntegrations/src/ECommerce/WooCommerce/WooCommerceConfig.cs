/*
 * Holds settings for any number of WooCommerce stores, each with a base URL and consumer
 * credentials that are combined into the Base64 user:password form used by HTTP Basic
 * authentication.
 */
using CalvaTra.API;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

namespace CalvaTra.Integrations.ECommerce.WooCommerce
{
    public class WooCommerceConfig: IIntegrationConfig
    {
        public List<WooCommerceInstance> WooCommerceInstances { get; set; } = new List<WooCommerceInstance>();
    }


    public class WooCommerceInstance
    {
        public Guid? WebStoreId { get; set; }
        public string BaseUrl { get; set; }
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }

        internal string ApiKeyAsBase64
        {
            get
            {
                // Recomputed on every read: key ck and secret cs give the Base64 of "ck:cs". ASCII
                // encoding turns non-ASCII characters into '?'.
                return Convert.ToBase64String(Encoding.ASCII.GetBytes($"{ConsumerKey}:{ConsumerSecret}"));
            }
        }
    }
}
