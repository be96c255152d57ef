using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.API;
using CalvaTra.API.ECommerce;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalvaTra.Integrations.ECommerce.WooCommerce
{
    /// <summary>
    /// Keeps the products of the company's WooCommerce stores in step with its items: in each store,
    /// the products whose SKU is the item's id get the item's description as their name and its list
    /// price as their regular price. Items that a store does not sell, and deleted items, are left
    /// alone.
    /// </summary>
    public class WooCommerceService : IECommerceService
    {
        public static IFeatureDescriptor FeatureDescriptor => IECommerceService.FeatureDescriptor;

        public static IIntegrationDescriptor IntegrationDescriptor => new IntegrationDescriptor(
                "woocommerce",
                "WooCommerce",
                "Keep the products of WooCommerce stores up to date with items.",
                "/images/integrations/woocommerce.png",
                typeof(WooCommerceConfig),
                typeof(WooCommerceService)
            );

        private readonly WooCommerceConfig config;
        private readonly ICompanyDbContextFactory factory;

        public WooCommerceService(WooCommerceConfig config, ICompanyDbContextFactory factory)
        {
            this.config = config;
            this.factory = factory;
        }

        public async Task PushItemUpdateToWebStore(string id, string companyId)
        {
            await using var context = factory.CreateDbContextFromCompanyId(companyId);
            var item = await context.Item.AsNoTracking().FirstOrDefaultAsync(i => i.Id == id);
            if (item == null)
                return;

            foreach (var instance in config.WooCommerceInstances)
            {
                var products = await SendAsync<List<JObject>>(instance, HttpMethod.Get, "products?sku=" + Uri.EscapeDataString(item.Id));
                foreach (var product in products)
                {
                    await SendAsync<JObject>(instance, HttpMethod.Put, "products/" + product.Value<long>("id"), new
                    {
                        name = item.Description,
                        regular_price = item.ListPrice.ToString("0.00", CultureInfo.InvariantCulture)
                    });
                }
            }
        }

        /// <summary>
        /// Calls the store's REST API with the instance's key and secret; a refused call throws, so
        /// the job is tried again.
        /// </summary>
        private static async Task<T> SendAsync<T>(WooCommerceInstance instance, HttpMethod method, string path, object body = null)
        {
            using var request = new HttpRequestMessage(method, instance.BaseUrl.TrimEnd('/') + "/wp-json/wc/v3/" + path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", instance.ApiKeyAsBase64);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            using var response = await IntegrationServers.HttpClient.SendAsync(request);
            var content = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                throw new Exception($"WooCommerce store {instance.BaseUrl} refused {method} {path}: {(int)response.StatusCode} {content}");

            return JsonConvert.DeserializeObject<T>(content);
        }
    }
}
