/*
 * Resolves the truck, driver, shipments and log entries of a Load through data loaders. When many
 * loads are resolved in one request, their keys are collected and fetched in one database query
 * per kind rather than one per load. Each fetch opens a context from the company factory and
 * filters with keys.Contains, which EF Core turns into an IN list. Truck and Driver map one key to
 * one entity, while Shipments and Logs group rows by LoadId.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Trucking;
using CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.DataLoaders;
using HotChocolate;
using HotChocolate.Data;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Extensions
{
    [ExtendObjectType(typeof(Load))]
    public class LoadExtension
    {
        public async Task<Vehicle> Truck([Parent] Load load
            , IResolverContext context
            , [Service] ICompanyDbContextFactory factory)
        {
            // A load with no truck id resolves to null here, so a null key never reaches the
            // loader.
            if (load.TruckId is null)
                return null;

            // Fetched rows are keyed by Id with ToDictionary, which requires each Id to appear at
            // most once among them.
            return await context.BatchDataLoader<string, Vehicle>(async (keys, ct) =>
                (await factory.CreateDbContext().Vehicle
                    .Where(v => keys.Contains(v.Id))
                    .ToListAsync(ct)).ToDictionary(v => v.Id)).LoadAsync(load.TruckId);
        }

        public async Task<Driver> Driver([Parent] Load load
            , IResolverContext context
            , [Service] ICompanyDbContextFactory factory)
        {
            // Same rule as for the truck: no driver id means a null driver without touching the
            // database.
            if (load.DriverId is null)
                return null;

            return await context.BatchDataLoader<string, Driver>(async (keys, ct) => (await factory.CreateDbContext().Drivers
                .Where(d => keys.Contains(d.Id))
                .ToListAsync(ct)).ToDictionary(d => d.Id)).LoadAsync(load.DriverId);
        }

        public async Task<Shipment[]> Shipments([Parent] Load load
            , IResolverContext context
            , [Service] ICompanyDbContextFactory factory)
        {
            // Rows are grouped by LoadId with ToLookup, so a load with no shipments gets an empty
            // array, because a lookup yields an empty group for a missing key. Shipments come
            // oldest date first.
            return await context.GroupDataLoader<string, Shipment>(async (keys, ct) => (await factory.CreateDbContext().Shipments
                .Where(s => keys.Contains(s.LoadId))
                .OrderBy(s => s.Date)
                .ToListAsync(ct)).ToLookup(s => s.LoadId)).LoadAsync(load.Id);
        }

        public async Task<LoadLog[]> Logs([Parent] Load load
            , IResolverContext context
            , [Service] ICompanyDbContextFactory factory)
        {
            // Unlike shipments, log rows have no ordering and come back in whatever order the
            // query yields.
            return await context.GroupDataLoader<string, LoadLog>(async (keys, ct) => (await factory.CreateDbContext().LoadLogs
                .Where(l => keys.Contains(l.LoadId))                
                    .ToListAsync(ct)).ToLookup(l => l.LoadId)).LoadAsync(load.Id);
        }
    }
}
