/*
 * Customer validator for NewCustomerId under key "validate_new_customer_id". A non-blank value is
 * looked up through the customer type repository, and no match gives "Invalid New Customer Id".
 */
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.CustomerTypes.Repositories;

namespace CalvaTra.Core.Modules.Contacts.Customers.Validation.Validators
{
    [API.Validation.Attributes.Validator("validate_new_customer_id", "Verify New Customer Id is valid", null, true, false, "NewCustomerId")]
    public class NewCustomerIdIsValid : API.Validation.IValidator<CustomerValidate, CustomerValidationContext>
    {
        private readonly ICustomerTypeRepository customerTypeRepository;

        public NewCustomerIdIsValid(ICustomerTypeRepository customerTypeRepository)
        {
            this.customerTypeRepository = customerTypeRepository;
        }

        public async Task<IValidationResult> Validate(CustomerValidate data, CustomerValidationContext context, string field = null, object config = null)
        {
            
            if(data.NewCustomerId.IsNullOrWhitespace()) return new ValidationSuccess(); // It is blank/null which is valid
            
            // Only a non-blank id reaches this lookup, and its result alone decides between error
            // and success.
            var customerType = await this.customerTypeRepository.GetById(data.NewCustomerId);
            if (customerType is null)
            {
                return new ValidationError("Invalid New Customer Id");
            }
            return new ValidationSuccess();
        }
    }
}
