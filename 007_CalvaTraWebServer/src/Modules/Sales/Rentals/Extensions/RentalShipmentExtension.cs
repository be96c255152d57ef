/*
 * Resolves the parent rental and the optional rental detail of a RentalShipment through batching
 * data loaders, so many shipments cost one query per relation.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Rentals;
using CalvaTra.WebServer.Modules.Sales.Rentals.DataLoaders;
using HotChocolate;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Rentals.Extensions
{
    [ExtendObjectType(typeof(RentalShipment))]
    public class RentalShipmentExtension
    {
        /// <summary>
        /// Batched by RentalId through RentalByIdDataLoader, shared with any other field requesting
        /// rentals in the same execution.
        /// </summary>
        public Task<Rental> GetRental([Parent] RentalShipment rentalShipment, RentalByIdDataLoader loader)
            => loader.LoadAsync(rentalShipment.RentalId);

        /// <summary>
        /// A null RentalDetailId short-circuits to null. Otherwise an inline batch loader keyed by
        /// detail Id gathers the ids and loads them together.
        /// </summary>
        public async Task<RentalDetail> GetRentalDetail([Parent] RentalShipment rentalShipment, IResolverContext context, [Service] ICompanyDbContextFactory factory)
            => rentalShipment.RentalDetailId == null ? null : await context.BatchDataLoader<string, RentalDetail>(async (keys, ct) =>
               {
                   List<RentalDetail> rentals = await factory.CreateDbContext().RentalDetails.Where(r => keys.Contains(r.Id)).ToListAsync(ct).ConfigureAwait(false);
                   return rentals.ToDictionary(r => r.Id);
               }).LoadAsync(rentalShipment.RentalDetailId).ConfigureAwait(false);
    }
}
