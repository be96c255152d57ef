/*
 * Adds GraphQL query fields for boards: two flags that tell the signed-in user whether the read or
 * update policy allows them, and a paged, filterable, sortable board list read from the company
 * database.
 */
using CalvaTra.Core.Configuration;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.DataModels.Lumber;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using AuthorizeAttribute = HotChocolate.Authorization.AuthorizeAttribute;

namespace CalvaTra.Lumber.GraphQL
{
    [ExtendObjectType("Query")]
    public class BoardsQueries
    {
        [Authorize]
        public async Task<bool> CanViewBoards([Service] IABCSession session, [Service] IAuthorizationService authorizationService)
        {
            // The policy is checked here rather than on the field, so a user without it gets false
            // instead of an authorization error.
            return (await authorizationService.AuthorizeAsync(session.User!, "PurchaseOrdersRead"))
                .Succeeded;
        }

        [Authorize]
        public async Task<bool> CanAddBoards([Service] IABCSession session, [Service] IAuthorizationService authorizationService)
        {
            return (await authorizationService.AuthorizeAsync(session.User!, "PurchaseOrdersUpdate"))
                .Succeeded;
        }

        /// <summary>
        /// Returning an untracked IQueryable lets paging, filtering and sorting become part of the
        /// database query. Pages hold 50 boards by default and at most 200.
        /// </summary>
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50, IncludeTotalCount = true)]
        [UseFiltering]
        [UseSorting]
        [Authorize(Policy = "PurchaseOrdersRead")]
        public IQueryable<Board> Boards([Service] ICompanyDbContextFactory factory)
        {
            return factory.CreateDbContext().Board.AsNoTracking();
        }
    }
}
