/*
 * Adds, updates and deletes WebStore rows, each mutation behind its own policy. Every call works
 * with a fresh context from ICompanyDbContextFactory. Unlike the sales order code, these mutations
 * do not read a web store id from the request.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Exceptions;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL.Inputs;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.GraphQL
{
    [ExtendObjectType(Name = "Mutation")]
    public class WebStoreMutations
    {
        [Authorize(Policy = "Sales.WebStores.Add")]
        public async Task<WebStore> WebStoreAdd(WebStoreAdd input, 
                                [Service] ICompanyDbContextFactory factory)
        {
            // A single timestamp is used so that Added and Updated are equal on a new store.
            DateTime now = DateTime.Now;

            var webStore = new WebStore()
            {
                Id = Guid.NewGuid(),
                Name = input.Name,
                Notes = input.Notes,
                Added = now,
                Updated = now,
            };

            var context = factory.CreateDbContext();
            context.Add(webStore);
            await context.SaveChangesAsync();

            // The store is reread from the same context after saving and returned.
            return await context.WebStores.FindAsync(webStore.Id);
        }

        [Authorize(Policy = "Sales.WebStores.Update")]
        public async Task<WebStore> WebStoreUpdate(WebStoreUpdate input,
                                [Service] ICompanyDbContextFactory factory)
        {
            var context = factory.CreateDbContext();
            // FindAsync returns a tracked entity, so the property changes below are saved by
            // SaveChangesAsync without an explicit Update call.
            var webStore = await context.WebStores.FindAsync(input.Id);

            if (webStore == null)
                throw new NotFoundException("web store", input.Id);

            webStore.Name = input.Name;
            webStore.Notes = input.Notes;
            // Added is left untouched, and only Updated moves to the current time.
            webStore.Updated = DateTime.Now;

            await context.SaveChangesAsync();
            return webStore;
        }

        [Authorize(Policy = "Sales.WebStores.Delete")]
        public async Task<bool> WebStoreDelete(Guid id,
                                [Service] ICompanyDbContextFactory factory)
        {
            var context = factory.CreateDbContext();
            var WebStore = await context.WebStores.FindAsync(id);

            // Deleting a missing store returns false instead of throwing. Update throws
            // NotFoundException for a missing store.
            if (WebStore == null)
                return false;

            context.Remove(WebStore);
            await context.SaveChangesAsync();
            return true;
        }
    }
}
