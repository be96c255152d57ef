/*
 * For check transactions, requires exactly one contact among vendor, customer, employee and name,
 * and requires that it exists. The contact fields are counted first and the error is returned
 * before any lookup. Because of that, at most one service call runs per validation. Other
 * transaction types pass untouched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.Customers.Services;
using CalvaTra.Core.Modules.Contacts.Employees.Services;
using CalvaTra.Core.Modules.Contacts.Names.Services;
using CalvaTra.Core.Modules.Contacts.Vendors.Services;
using ValidationError = CalvaTra.API.Validation.ValidationError;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Validators.Checks;

[Validator("contact_valid", "Check: A valid contact contact must be selected", skipIfEmpty: true)]
public class CheckRequiresContact : IValidator<LedgerEntryValidate, LedgerEntryValidationContext>
{
    /// <summary>
    /// The lookup services, one per contact kind, are used only after the count checks pass.
    /// </summary>
    private readonly IVendorsService vendorsService;
    private readonly ICustomersService customersService;
    private readonly INamesService namesService;
    private readonly IEmployeesService employeesService;

    public CheckRequiresContact(
        IVendorsService vendorsService,
        ICustomersService customersService,
        INamesService namesService,
        IEmployeesService employeesService
    )
    {
        this.vendorsService = vendorsService;
        this.customersService = customersService;
        this.namesService = namesService;
        this.employeesService = employeesService;
    }

    public async Task<IValidationResult> Validate(LedgerEntryValidate data, LedgerEntryValidationContext context,
        string field, object config = null)
    {
        if (data.TransactionType != "Check")
        {
            return new ValidationSuccess();
        }

        // Collects the names of the non-blank contact properties in a fixed order: VendorId,
        // CustomerId, EmployeeId, NameId.
        var fields = new List<string>();

        if (!data.VendorId.IsNullOrWhitespace()) fields.Add(nameof(data.VendorId));
        if (!data.CustomerId.IsNullOrWhitespace()) fields.Add(nameof(data.CustomerId));
        if (!data.EmployeeId.IsNullOrWhitespace()) fields.Add(nameof(data.EmployeeId));
        if (!data.NameId.IsNullOrWhitespace()) fields.Add(nameof(data.NameId));

        if (fields.Count == 0)
        {
            // With no contact set, the error is attached to VendorId.
            return new ValidationError("You must select a contact", field: nameof(data.VendorId));
        }

        if (fields.Count > 1)
        {
            // Last() follows the fixed order above. With VendorId and NameId both set, the error
            // lands on NameId.
            return new ValidationError("Only one contact is allowed", field: fields.Last());
        }

        // At this point exactly one id is non-blank, so only one of the four lookups below can
        // run.
        if (!data.VendorId.IsNullOrWhitespace() && !await vendorsService.Exists(data.VendorId))
        {
            return new ValidationError("Invalid Vendor", field: nameof(data.VendorId));
        }

        // Customers are checked through GetById returning null rather than through an Exists
        // method.
        if (!data.CustomerId.IsNullOrWhitespace() && await customersService.GetById(data.CustomerId, false) == null)
        {
            return new ValidationError("Invalid Customer", field: nameof(data.CustomerId));
        }

        if (!data.EmployeeId.IsNullOrWhitespace() && !await employeesService.Exists(data.EmployeeId))
        {
            return new ValidationError("Invalid Employee", field: nameof(data.EmployeeId));
        }

        if (!data.NameId.IsNullOrWhitespace() && !await namesService.Exists(data.NameId))
        {
            return new ValidationError("Invalid Name", field: nameof(data.NameId));
        }

        return new ValidationSuccess();
    }
}
