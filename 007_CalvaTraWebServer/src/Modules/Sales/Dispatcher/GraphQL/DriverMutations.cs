/*
 * GraphQL mutations that add, rename and delete drivers and assign a driver to a load, each gated
 * by its own authorization policy. Every method creates its own context from the injected factory,
 * finds a row by id, changes it, saves, and returns the entity, a query or a result. Assigning a
 * driver also appends a log entry to the load in the same save.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Trucking;
using CalvaTra.WebServer.Lib.GraphQL;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL
{
    /// <summary>
    /// Adds these methods as fields on the schema's root Mutation type.
    /// </summary>
    [ExtendObjectType("Mutation")]
    public class DriverMutations
    {
        [Authorize(Policy = "Sales.Dispatcher.Add")]
        public async Task<Driver> DispatchingDriverAdd([Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            // The id is made here rather than by the database so the saved row can be read back by
            // it below.
            var id = Guid.NewGuid().ToString();

            // A new driver starts with an empty name and notes; the update mutation sets the name
            // later.
            await context.Drivers.AddAsync(new Driver
            {
                Id = id,
                Added = DateTime.Now,
                Updated = DateTime.Now,
                Name = "",
                Notes = "",

            });

            await context.SaveChangesAsync();

            var driver = await context.Drivers.FirstOrDefaultAsync(v => v.Id == id);

            return driver;

        }

        [Authorize(Policy = "Sales.Dispatcher.Delete")]
        public async Task<Result> DispatchingDriverDelete(string id, [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            var driver = await context.Drivers.FirstOrDefaultAsync(v => v.Id == id);

            context.Drivers.Remove(driver);

            await context.SaveChangesAsync();

            return Result.Ok();

        }
        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<Driver> DispatchingDriverUpdate(string id, string name, [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();

            var existing = await context.Drivers.FirstOrDefaultAsync(v => v.Id == id);

            // The entity was loaded by this context, so it is change-tracked and the save below
            // writes the new values.
            existing.Name = name;

            existing.Updated = DateTime.Now;

            await context.SaveChangesAsync();

            return existing;


        }

        [Authorize(Policy = "Sales.Dispatcher.Update")]
        public async Task<IQueryable<Load>> DispatchingLoadAssignDriver(string driverId, string loadId, [Service] IDbContextFactory<CompanyDbContext> factory)
        {
            var context = factory.CreateDbContext();
            
            // Logs are included so the new entry is added to the loaded collection and saved with
            // the load.
            var load = await context.Loads
                .Include(l => l.Logs)
                .FirstOrDefaultAsync(l => l.Id == loadId);

            // An empty driverId clears the assignment by storing null; any other value is stored
            // as given.
            load.DriverId = driverId == "" ? null : driverId;

            // The log entry is written whether a driver was set or cleared.
            load.Logs.Add(new LoadLog
            {
                Added = DateTime.Now,
                Updated = DateTime.Now,
                Date = DateTime.Now,
                Id = Guid.NewGuid().ToString(),
                LoadId = load.Id,
                Status = "DriverAssigned",

            });



            await context.SaveChangesAsync();

            // Returns a query over the single load instead of the tracked entity; it runs only
            // when enumerated, after the save.
            return context.Loads.Where(l => l.Id == loadId);

        }

    }
}
