/*
 * Registers vendor validators through attributes that tie each one to a field and, for the
 * phone-style checks, to the before-edit-or-add stage. Phone, salesperson phone and salesperson
 * fax each pass their value and field name to the shared PhoneNumberValidate and wrap its result
 * in a completed task. RequiredField and UserDefinedValidator take all their behaviour from their
 * base classes. They supply only the vendor types and, for UserDefinedValidator, interpreter
 * variables.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using CalvaTra.Core.Modules.Contacts.Validators;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Validation.Validators;

[Validator("phone_is_valid", "Verify Phone# is valid", Field = nameof(VendorValidate.Phone), Entity = EntityState.BeforeEditOrAdded)]
public class PhoneIsValid : PhoneNumberValidateBase, IValidator<VendorValidate, VendorValidationContext>
{
    /// <summary>
    /// The field name comes from nameof, so the result names Phone whatever the field argument
    /// says.
    /// </summary>
    public Task<IValidationResult> Validate(VendorValidate vendor, VendorValidationContext context, string field, object config = null)
    {
        return Task.FromResult(PhoneNumberValidate(vendor.Phone, nameof(VendorValidate.Phone)));
    }
}

[RequiredField]
public class RequiredField : RequiredFieldBase<VendorValidate, VendorValidationContext>
{
}

[Validator("salesperson_fax_is_valid", "Verify Salesperson Fax# is valid", Field = nameof(VendorValidate.SalespersonFax), Entity = EntityState.BeforeEditOrAdded)]
public class SalespersonFaxIsValid : PhoneNumberValidateBase, IValidator<VendorValidate, VendorValidationContext>
{
    public Task<IValidationResult> Validate(VendorValidate vendor, VendorValidationContext context, string field, object config = null)
    {
        return Task.FromResult(PhoneNumberValidate(vendor.SalespersonFax, nameof(VendorValidate.SalespersonFax)));
    }
}

[Validator("salesperson_phone_is_valid", "Verify Salesperson Phone# is valid", Field = nameof(VendorValidate.SalespersonPhone), Entity = EntityState.BeforeEditOrAdded)]
public class SalespersonPhoneIsValid : PhoneNumberValidateBase, IValidator<VendorValidate, VendorValidationContext>
{
    public Task<IValidationResult> Validate(VendorValidate vendor, VendorValidationContext context, string field, object config = null)
    {
        return Task.FromResult(PhoneNumberValidate(vendor.SalespersonPhone, nameof(VendorValidate.SalespersonPhone)));
    }
}

[UserDefinedField]
public class UserDefinedValidator : UserDefinedValidatorBase<VendorValidate, VendorValidationContext>
{
    protected override void ConfigureInterpreter(DynamicExpresso.Interpreter interpreter, VendorValidate data, VendorValidationContext context, string field)
    {
        // nameof(context) yields "context", but the value bound is the vendor data, not the
        // validation context. "name" binds the same object, so expressions can use either name.
        interpreter.SetVariable(nameof(context), data);
        interpreter.SetVariable("name", data);
    }
}
