/*
 * Exposes three GraphQL mutations that add, fully update or partially update a customer. Each one
 * builds or loads a customer result through the customers service and applies the mapped input
 * onto its Data. It can also create a new ship-to name through the names service and link it to
 * the customer. Only after these steps does it call ValidateAndSave, whose outcome is returned.
 * Each field is gated by its own authorization policy, and the mappers are injected as services.
 */
using CalvaTra.Core.Lib.Exceptions;
using CalvaTra.Core.Modules.Contacts.Customers.Services;
using CalvaTra.Core.Modules.Contacts.Names.Services;
using CalvaTra.DataModels.Contacts;
using CalvaTra.API.GraphQL;
using CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Inputs;
using CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Mappers;
using CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Mappers;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL
{
    [ExtendObjectType(Name = "Mutation")]
    public class CustomerMutations
    {
        [Authorize(Policy = "CustomersAdd")]
        public async Task<ActionResult<Customer>> CustomerAdd(
            ICustomersService customersService,
            INamesService namesService,
            [Service] CustomerInputMapper mapper,
            [Service] NameInputMapper nameMapper,
            CustomerAddInput input,
            [GraphQLDescription("Will always use the default quote record unless another one is specified.")]
                string quoteRecordId = "")
        {
            // The quote record id is passed unchanged to New, and the mapped input becomes the
            // unsaved customer held in the result's Data.
            var customerResult = await customersService.New(mapper.Map(input), quoteRecordId);

            if (input.ShipToNameAdd != null)
            {
                // Create the Ship to Name
                customerResult.ShipToNameResult = await namesService.New(nameMapper.Map(input.ShipToNameAdd), "");
                // Both the navigation and the foreign key are set from the newly created name, so
                // the customer points at it either way. The name result is also kept on the
                // customer result, so it goes into ValidateAndSave together with the customer.
                customerResult.Data.ShipToName = customerResult.ShipToNameResult.Data;
                customerResult.Data.ShipToNameId = customerResult.ShipToNameResult.Data.Id;
            }

            var result = await customersService.ValidateAndSave(customerResult);
            return new ActionResult<Customer>(result);
        }

        [Authorize(Policy = "CustomersUpdate")]
        public async Task<ActionResult<Customer>> CustomerUpdate(
            ICustomersService customersService,
            INamesService namesService,
            [Service] CustomerInputMapper customerMapper,
            [Service] NameInputMapper nameMapper,
            CustomerUpdateInput input)
        {
            var customerResult = await customersService.GetById(input.Id);

            // A missing customer stops here with NotFoundException, before any mapping or name
            // creation happens.
            if (customerResult == null)
                throw new NotFoundException("Customer", input.Id);

            // Maps the update fields onto the loaded entity in place, so the result later passed
            // to ValidateAndSave carries the edits.
            customerMapper.Map(input, customerResult.Data);

            if (input.ShipToNameAdd != null)
            {
                // Create the Ship to Name
                customerResult.ShipToNameResult = await namesService.New(nameMapper.Map(input.ShipToNameAdd), "");
                customerResult.Data.ShipToName = customerResult.ShipToNameResult.Data;
                customerResult.Data.ShipToNameId = customerResult.ShipToNameResult.Data.Id;
            }

            var result = await customersService.ValidateAndSave(customerResult);
            return new ActionResult<Customer>(result);
        }

        [GraphQLDescription("Will only update the customer fields provided.")]
        [Authorize(Policy = "CustomersUpdate")]
        public async Task<ActionResult<Customer>> CustomerUpdatePartial(
            ICustomersService customerService,
            [Service] CustomerPartialInputMapper mapper,
            INamesService namesService,
            [Service] NameInputMapper nameMapper,
            CustomerUpdatePartialInput input)
        {
            var customerResult = await customerService.GetById(input.Id);

            if (customerResult == null)
                throw new NotFoundException("Customer", input.Id);

            // The partial mapper copies only the fields the input provides and leaves the rest of
            // the loaded customer as it was.
            mapper.Map(input, customerResult.Data);

            if (input.ShipToNameAdd != null)
            {
                // Create the Ship to Name
                customerResult.ShipToNameResult = await namesService.New(nameMapper.Map(input.ShipToNameAdd), "");
                customerResult.Data.ShipToName = customerResult.ShipToNameResult.Data;
                customerResult.Data.ShipToNameId = customerResult.ShipToNameResult.Data.Id;
            }

            var result = await customerService.ValidateAndSave(customerResult);
            return new ActionResult<Customer>(result);
        }
    }

}
