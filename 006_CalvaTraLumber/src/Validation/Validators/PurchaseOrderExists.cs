/*
 * Fails a board whose PurchaseOrderId matches no purchase order in the company database. It is
 * registered as po_exists on the PurchaseOrderId field.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Lumber;
using CalvaTra.DataModels.PurchaseOrders;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Lumber.Validation.Validators;

[ValidatorAttribute("po_exists", "Must be a valid purchase order", field: "PurchaseOrderId")]
public class PurchaseOrderExists : IValidator<BoardValidate, BoardValidationContext>
{
    private readonly ICompanyDbContextFactory factory;

    public PurchaseOrderExists(ICompanyDbContextFactory factory)
    {
        this.factory = factory;
    }
    
    public async Task<IValidationResult> Validate(BoardValidate data, BoardValidationContext context, string field, object? config = null)
    {
        // Only existence is checked: the order is not loaded, and nothing about it is placed on
        // the model.
        return (await factory.CreateDbContext().PurchaseOrder.AnyAsync(po => po.Id  == data.PurchaseOrderId))
            ? new ValidationSuccess()
            : new ValidationError("Invalid purchase order ID");
    }
}
