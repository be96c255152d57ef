/*
 * Exposes GraphQL mutations that add one board or a list of boards. Each input is mapped to a
 * Board, registered as new with the service, then validated and saved, and the outcome is wrapped
 * as an action result for the client.
 */
using CalvaTra.API.GraphQL;
using CalvaTra.DataModels.Lumber;
using CalvaTra.Lumber.GraphQL.Input;
using CalvaTra.Lumber.GraphQL.Mappers;
using CalvaTra.Lumber.Services;
using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Types;

namespace CalvaTra.Lumber.GraphQL
{
    [ExtendObjectType("Mutation")]
    public class BoardsMutations
    {
        [Authorize(Policy = "PurchaseOrdersUpdate")]
        public async Task<ActionResult<Board>> BoardAdd(BoardAddInput input, [Service] BoardInputMapper mapper, [Service] IBoardsService service)
        {
            var result = await service.New(mapper.Map(input));
            return new ActionResult<Board>(await service.ValidateAndSave(result));
        }

        [Authorize(Policy = "PurchaseOrdersUpdate")]
        public async Task<IEnumerable<ActionResult<Board>>> BoardsAdd(IEnumerable<BoardAddInput> input, [Service] BoardInputMapper mapper, [Service] IBoardsService service)
        {
            var results = new List<ActionResult<Board>>();
            // Boards are handled one at a time in input order. A board that fails validation still
            // yields its own result entry and does not stop the loop.
            foreach (var val in input)
            {
                var result = await service.New(mapper.Map(val));
                var mutationResult = await service.ValidateAndSave(result);
                results.Add(new ActionResult<Board>(mutationResult));
            }
            return results;
        }
    }
}
