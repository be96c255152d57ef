/*
 * Adds GraphQL mutations that create, update and delete salespeople through ISalespersonService,
 * each behind its own authorization policy. Create and update map client input with
 * SalespersonInputMapper and persist it through ValidateAndSave. Update and delete first load the
 * existing record by id and throw NotFoundException when it is absent, so an unknown id surfaces
 * as an error rather than doing nothing.
 */
using System.Threading.Tasks;
using CalvaTra.Core.Lib.Exceptions;
using CalvaTra.Core.Modules.Contacts.Salespeople.Services;
using CalvaTra.DataModels.Salespeople;
using CalvaTra.API.GraphQL;
using CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Inputs;
using CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Mappers;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL
{
    [ExtendObjectType("Mutation")]
    public class SalespeopleMutations
    {
        [Authorize(Policy = "SalespeopleAdd")]
        public async Task<ActionResult<Salesperson>> SalespersonAdd(SalespersonAddInput input,
            [Service] SalespersonInputMapper mapper, ISalespersonService service)
        {
            // The mapped input is wrapped by New before validation and saving, so create goes
            // through the same ValidateAndSave path as update.
            var result = await service.ValidateAndSave(await service.New(mapper.Map(input)));

            return new ActionResult<Salesperson>(result);
        }

        [Authorize(Policy = "SalespeopleDelete")]
        public async Task<bool> SalespersonDelete(string id, ISalespersonService service)
        {
            var found = await service.GetById(id, false);

            if (found == null)
            {
                throw new NotFoundException(nameof(Salesperson), id);
            }

            return await service.Delete(found);
        }

        [Authorize(Policy = "SalespeopleUpdate")]
        public async Task<ActionResult<Salesperson>> SalespersonUpdate(SalespersonUpdateInput input,
            [Service] SalespersonInputMapper mapper, ISalespersonService service)
        {
            var found = await service.GetById(input.Id, false);

            if (found == null)
            {
                throw new NotFoundException(nameof(Salesperson), input.Id);
            }

            // Copies the input onto the loaded record's Data in place, so any field the mapper
            // leaves untouched keeps its stored value.
            mapper.Map(input, found.Data);

            var result = await service.ValidateAndSave(found);

            return new ActionResult<Salesperson>(result);
        }
    }
}
