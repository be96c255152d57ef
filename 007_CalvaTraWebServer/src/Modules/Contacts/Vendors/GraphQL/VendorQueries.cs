/*
 * Adds vendor read fields to the GraphQL root Query type, each guarded by the VendorsRead policy.
 * Every resolver opens its own company database context from the factory and hands back an
 * IQueryable, so HotChocolate's paging, filtering, sorting and first-or-default middleware compose
 * onto the SQL before it runs. Free-text search builds its SQL through GenerateSearchSql and wraps
 * it with FromSqlRaw.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.DataModels.Contacts;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Contacts.Vendors.GraphQL
{
    [ExtendObjectType("Query")]
    public class VendorQueries
    {
        /// <summary>
        /// HotChocolate drops the Get prefix, so this is exposed as canViewVendors and returns true
        /// only once the policy check passes.
        /// </summary>
        [Authorize(Policy = "VendorsRead")]
        public bool? GetCanViewVendors() => true;

        /// <summary>
        /// UseFirstOrDefault turns the one-row query into a single Vendor, or null when no vendor
        /// has this id.
        /// </summary>
        [Authorize(Policy = "VendorsRead")]
        [UseFirstOrDefault]
        public IQueryable<Vendor> Vendor(
            [Service] ICompanyDbContextFactory factory,
            string id)
        {
            var dc = factory.CreateDbContext();
            var result = dc.Vendor.Where(v => v.Id == id).AsNoTracking();

            return result;
        }

        [Authorize(Policy = "VendorsRead")]
        [UsePaging(DefaultPageSize = 50, MaxPageSize = 200)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Vendor> Vendors([Service] ICompanyDbContextFactory factory) =>
            factory.CreateDbContext().Vendor.AsNoTracking();

        [Authorize(Policy = "VendorsRead")]
        [UsePaging(DefaultPageSize = 50, MaxPageSize = 200)]
        [UseSorting]
        public IQueryable<Vendor> VendorSearch(
            [Service] ICompanyDbContextFactory factory,
            string? searchBy
        )
        {
            var dc = factory.CreateDbContext();

            // Null, empty or whitespace input returns every vendor ordered by Id, which gives the
            // pager a stable order.
            if (string.IsNullOrWhiteSpace(searchBy))
            {
                return dc.Vendor.OrderBy(v => v.Id);
            }

            // The generated parameters go to FromSqlRaw alongside the SQL text, and sorting and
            // paging then compose over that query.
            SearchHelperResults searchResult = dc.GenerateSearchSql<Vendor>(searchBy);
            var result = dc.Vendor.FromSqlRaw(searchResult.Sql, searchResult.Parameters).AsNoTracking();

            return result;
        }

        [Authorize(Policy = "VendorsRead")]
        public async Task<long?> VendorCount([Service] ICompanyDbContextFactory factory)
        {
            var dc = factory.CreateDbContext();
            var count = await dc.Vendor.LongCountAsync();

            return count;
        }
    }
}
