/*
 * Adds read-only GraphQL queries over salespeople, all behind the SalespeopleRead policy: an
 * access check, a lookup by id and a searchable, paged list.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.Salespeople.Services;
using CalvaTra.DataModels.Salespeople;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL
{
    [ExtendObjectType("Query")]
    public class SalespeopleQueries
    {
        [Authorize(Policy = "SalespeopleRead")]
        public bool? CanViewSalespeople() => true;

        [Authorize(Policy = "SalespeopleRead")]
        public async Task<Salesperson> Salesperson(ISalespersonService service, string id)
        {
            var found = await service.GetById(id, true);

            // An unknown id yields null rather than an error.
            return found?.Data;
        }

        /// <summary>
        /// The order of these attributes means filtering and sorting act on the returned IQueryable
        /// before it is paged; a page holds 50 items by default and at most 200.
        /// </summary>
        [Authorize(Policy = "SalespeopleRead")]
        [UsePaging(IncludeTotalCount = true, DefaultPageSize = 50, MaxPageSize = 200)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Salesperson> Salespeople(ISalespersonService service, string searchBy)
        {
            return service.SearchBy(searchBy, true);
        }
    }
}
