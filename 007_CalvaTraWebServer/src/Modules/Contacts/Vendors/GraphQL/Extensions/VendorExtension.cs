/*
 * Adds resolvers to the GraphQL Vendor type for its locations, zip code, order-from vendor,
 * remit-to name and VendorPosted record. Each resolver goes through a data loader, so when many
 * vendors are resolved in one request, their related rows are fetched in batched queries instead
 * of one query per vendor. The resolvers for optional references return null without a lookup when
 * the foreign id is blank.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using Location = CalvaTra.DataModels.Contacts.Location;
using CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.DataLoaders;
using CalvaTra.WebServer.Modules.Contacts.Vendors.GraphQL.DataLoaders;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.DataLoaders;
using GreenDonut;
using HotChocolate;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Contacts.Vendors.GraphQL.Extensions
{
    [ExtendObjectType(typeof(Vendor))]
    public class VendorExtension
    {
        public Task<Location[]> GetLocations([Parent] Vendor vendor, IResolverContext context,
            [Service] ICompanyDbContextFactory factory)
        {
            // The group loader named VendorLocations collects vendor ids across calls and returns
            // all locations for each vendor, grouped by VendorId.
            return context.GroupDataLoader<string, Location>(async (keys, ct) =>
            {
                var ctx = factory.CreateDbContext();
                var locations = await ctx.Locations.Where(l => keys.Contains(l.VendorId)).ToListAsync(ct);

                return locations.ToLookup(t => t.VendorId);
            }, "VendorLocations").LoadAsync(vendor.Id);
        }

        public async Task<ZipCode> GetZipCode([Parent] Vendor vendor, ZipCodeByIdDataLoader loader)
        {
            // Uses the ZipCode already attached to the vendor when there is one, which avoids a
            // second fetch.
            return vendor.ZipCode
                ?? (string.IsNullOrWhiteSpace(vendor.ZipCodeId) ? null : await loader.LoadAsync(vendor.ZipCodeId));
        }

        public async Task<Vendor> GetOrderFromVendor([Parent] Vendor vendor, VendorByIdDataLoader dataloader)
        {
            return string.IsNullOrWhiteSpace(vendor.OrderFromVendorId)
                ? null
                : await dataloader.LoadAsync(vendor.OrderFromVendorId);
        }

        public async Task<Name> GetRemitToName([Parent] Vendor vendor, NameByIdDataLoader dataloader)
        {
            return string.IsNullOrWhiteSpace(vendor.RemitToNameId)
                ? null
                : await dataloader.LoadAsync(vendor.RemitToNameId);
        }

        public Task<VendorPosted> GetVendorPosted([Parent] Vendor vendor, IResolverContext context,
            [Service] ICompanyDbContextFactory factory)
        {
            // VendorPosted rows are keyed by the vendor's own Id, so at most one row comes back
            // for each vendor.
            return context.BatchDataLoader<string, VendorPosted>(async (keys, ct) =>
            {
                var ctx = factory.CreateDbContext();
                var posted = await ctx.VendorPosted.Where(p => keys.Contains(p.Id)).ToListAsync(ct);

                return posted.ToDictionary(p => p.Id);
            }).LoadAsync(vendor.Id);
        }
    }
}
