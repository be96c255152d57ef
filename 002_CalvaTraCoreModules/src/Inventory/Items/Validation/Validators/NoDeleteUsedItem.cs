/*
 * Blocks deleting an item that any transaction or inventory record still refers to. Validate opens
 * a database context from the injected factory and asks ten tables, one after another, whether a
 * row carries the item's Id. The first match stops the scan and returns one shared error, and the
 * deletion passes only when all ten come up empty. Each check is a separate AnyAsync query.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using EntityState = CalvaTra.API.Validation.EntityState;

namespace CalvaTra.Core.Modules.Inventory.Items.Validation.Validators
{
    [Validator(
        identifier: "no_delete_used_item",
        description: "Prevent deletion of a item that is in use",
        field: nameof(ItemValidate.Id),
        state: EntityState.Removed
    )]
    public class NoDeleteUsedItem : IValidator<ItemValidate, ItemValidationContext>
    {
        private readonly ICompanyDbContextFactory factory;

        public NoDeleteUsedItem(ICompanyDbContextFactory factory)
        {
            this.factory = factory;
        }

        public async Task<IValidationResult> Validate(
            ItemValidate data,
            ItemValidationContext context,
            string field,
            object config = null
        )
        {
            // The attribute already targets Removed, but this guard returns success for any other
            // state before a database query is made.
            if (context.State != EntityState.Removed)
            {
                return new ValidationSuccess();
            }

            // This error is built once and returned from whichever check matches, so the message
            // does not say which table holds the reference.
            var error = new ValidationError(
                "This item is in use in transactions"
            );

            var dbContext = factory.CreateDbContext();

            if (await dbContext.WorkOrderDetail.AnyAsync(d => d.ItemId == data.Id))
            {
                return error;
            }

            if (await dbContext.WorkOrderShipments.AnyAsync(s => s.ItemId == data.Id))
            {
                return error;
            }

            if (await dbContext.InvoiceDetail.AnyAsync(d => d.ItemId == data.Id))
            {
                return error;
            }

            if (await dbContext.InvoiceShipments.AnyAsync(s => s.ItemId == data.Id))
            {
                return error;
            }

            if (await dbContext.SalesOrderLineItems.AnyAsync(l => l.ItemId == data.Id))
            {
                return error;
            }

            if (await dbContext.ItemScan.AnyAsync(s => s.ItemId == data.Id))
            {
                return error;
            }

            if (await  dbContext.SerialNumber.AnyAsync(s => s.ItemId == data.Id))
            {
                return error;
            }

            if (await dbContext.RentalItemLogs.AnyAsync(l => l.ItemId == data.Id))
            {
                return error;
            }

            if (await dbContext.RentalDetails.AnyAsync(r => r.ItemId == data.Id))
            {
                return error;
            }

            // For example, an item referenced only by a rental surcharge passes the nine earlier
            // queries and fails here, after ten round trips.
            if (await dbContext.RentalSurcharges.AnyAsync(s => s.ItemId == data.Id))
            {
                return error;
            }

            return new ValidationSuccess();
        }
    }
}
