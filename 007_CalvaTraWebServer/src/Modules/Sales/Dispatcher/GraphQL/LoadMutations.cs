/*
 * Exposes GraphQL mutations for dispatching: changing a shipment's date and duration, recording a
 * load's status, creating loads with sequential numbers, and deleting loads. Each resolver builds
 * its own database context from the injected factory. It saves its changes before returning the
 * affected entity or a result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.WebServer.Lib.GraphQL;
using Microsoft.EntityFrameworkCore;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Resolvers;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL {
	/// <summary>
	/// Adds these resolvers as fields of the schema's root Mutation type instead of defining a
	/// separate type.
	/// </summary>
	[ExtendObjectType("Mutation")]
	public class LoadMutations {

		[Authorize(Policy = "Sales.Dispatcher.Update")]
		public async Task<Shipment> DispatchingShipmentDateUpdate(string shipmentId, DateTime? date, TimeSpan? duration, [Service] IDbContextFactory<CompanyDbContext> factory) {
			var context = factory.CreateDbContext();
			var shipment = await context.Shipments.FirstOrDefaultAsync(s => s.Id == shipmentId);
			// A null argument leaves the stored value unchanged, so a caller can update the date,
			// the duration, or both.
			if (date.HasValue) {shipment.Date = date.Value;}
			if (duration.HasValue) {shipment.Duration = duration.Value;}
			await context.SaveChangesAsync();
			return shipment;
		}

		[Authorize(Policy = "Sales.Dispatcher.Update")]
		public async Task<Load> DispatchingLoadStatusUpdate(string loadId, string status, [Service] IDbContextFactory<CompanyDbContext> factory) {
			var context = factory.CreateDbContext();

			// A status is recorded only as a new log row; a null or empty status writes nothing
			// and just returns the load.
			if (!string.IsNullOrEmpty(status)) {
				await context.AddAsync(new LoadLog() {
					Id = Guid.NewGuid().ToString(),
					Added = DateTime.Now,
					Updated = DateTime.Now,
					Date = DateTime.Now,
					LoadId = loadId,
					Status = status
				});
				await context.SaveChangesAsync();
			}

			// Logs are loaded with the load, so the returned object carries its status history,
			// including the entry saved above.
			var load = await context.Loads.Include(l => l.Logs).Where(l => l.Id == loadId).FirstOrDefaultAsync();

			return load;
		}

		[Authorize(Policy = "Sales.Dispatcher.Add")]
		public async Task<Load> DispatchingLoadAdd([Service] IDbContextFactory<CompanyDbContext> factory) {
			var context = factory.CreateDbContext();
			var lastLoad = await context.Loads.OrderByDescending(l => l.Number).FirstOrDefaultAsync();
			var now = DateTime.Now;
			var load = new Load() {
				Id = Guid.NewGuid().ToString(),
				Number = (lastLoad?.Number ?? 0) + 1,
				Updated = now,
				Added = now
			};
			await context.AddAsync(load);
			await context.SaveChangesAsync();
			return load;
		}

		[Authorize(Policy = "Sales.Dispatcher.Delete")]
		public async Task<Result> DispatchingLoadDelete(string loadId, [Service] IDbContextFactory<CompanyDbContext> factory) {
			var context = factory.CreateDbContext();
			var logs = await context.LoadLogs.Where(l => l.LoadId == loadId).ToListAsync();
			// Logs that reference the load are removed in the same save as the load itself.
			context.RemoveRange(logs);
			var load = await context.Loads.FirstOrDefaultAsync(l => l.Id == loadId);
			context.Remove(load);
			await context.SaveChangesAsync();
			return new Result(true);
		}
	}
}
