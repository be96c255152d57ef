/*
 * Adds payment fields to the GraphQL root query, each gated by the "PaymentsRead" policy: an
 * access probe, a paged list over the deposit view and a lookup by id.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Deposits;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Payments
{
    [ExtendObjectType(OperationTypeNames.Query)]
    public class PaymentsQueries
    {

        /// <summary>
        /// Returns true once the policy passes; otherwise authorization fails the field, which lets
        /// clients test access.
        /// </summary>
        [Authorize(Policy = "PaymentsRead")]
        public bool? CanViewPaymentCosting() => true;

        /// <summary>
        /// Pages default to 50 rows and are capped at 200; the total count is included, and
        /// filtering and sorting compose onto the query.
        /// </summary>
        [Authorize(Policy = "PaymentsRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50, IncludeTotalCount = true)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<DepositView> Payments([Service] ICompanyDbContextFactory factory) => factory.CreateDbContext().DepositView;


        [Authorize(Policy = "PaymentsRead")]
        public async Task<DepositView> Payment(long id, [Service] ICompanyDbContextFactory factory)
        {
            // FindAsync looks up by primary key, and a missing id becomes an ArgumentException
            // instead of a null payment.
            DepositView payment = await factory.CreateDbContext().DepositView.FindAsync(id).ConfigureAwait(false);
            return payment ?? throw new ArgumentException($"Invalid Payment id '{id}'");
        }
    }
}
