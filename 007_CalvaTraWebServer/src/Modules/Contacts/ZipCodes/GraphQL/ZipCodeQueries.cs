/*
 * Adds zip code read fields to the GraphQL root Query type, each guarded by the ZipCodesRead
 * policy. Each resolver creates its own company context from the factory and returns an
 * IQueryable, so paging, filtering and sorting middleware shape the SQL before it runs. Search
 * asks GenerateSearchSql for SQL text and parameters and runs them through FromSqlRaw.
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

namespace CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL
{
    [ExtendObjectType("Query")]
    public class ZipCodeQueries
    {
        /// <summary>
        /// Returns true only after the policy check passes, which lets a client test access without
        /// loading data.
        /// </summary>
        [Authorize(Policy = "ZipCodesRead")]
        public bool? CanViewZipCodes() => true;

        /// <summary>
        /// Pages default to 100 rows and are capped at 200.
        /// </summary>
        [Authorize(Policy = "ZipCodesRead")]
        [UsePaging(DefaultPageSize = 100, MaxPageSize = 200)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<ZipCode> ZipCodes([Service] ICompanyDbContextFactory factory)
        {
            var dc = factory.CreateDbContext();
            return dc.ZipCode;
        }

        [Authorize(Policy = "ZipCodesRead")]
        [UsePaging(DefaultPageSize = 100, MaxPageSize = 200)]
        [UseSorting]
        public IQueryable<ZipCode> ZipCodeSearch(
            [Service] ICompanyDbContextFactory factory,
            string? searchBy
        )
        {
            var dc = factory.CreateDbContext();

            // Blank or null input returns all zip codes ordered by Id, which keeps page boundaries
            // stable.
            if (string.IsNullOrWhiteSpace(searchBy))
            {
                return dc.ZipCode.OrderBy(z => z.Id);
            }

            SearchHelperResults searchResult = dc.GenerateSearchSql<ZipCode>(searchBy);
            return dc.ZipCode.FromSqlRaw(searchResult.Sql, searchResult.Parameters);
        }

        /// <summary>
        /// Counts every zip code row as a long, ignoring any filter.
        /// </summary>
        [Authorize(Policy = "ZipCodesRead")]
        public async Task<long?> ZipCodeCount([Service] ICompanyDbContextFactory factory)
        {
            var dc = factory.CreateDbContext();
            var count = await dc.ZipCode.LongCountAsync();

            return count;
        }
    }
}
