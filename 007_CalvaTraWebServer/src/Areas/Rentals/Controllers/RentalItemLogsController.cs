/*
 * Serves rental item logs as a JSON API, passing reads and writes to RentalItemLogsService and
 * converting between stored entities and RentalItemLogEdit through RentalItemLogEditMapper. Reads
 * fetch entities, sort them and map each one to an edit model, except the last-log lookup. Writes
 * take the edit model from the request body, map it to an entity, persist it and map the result
 * back. The {rentalId} and {itemId} route segments on the write actions only pick the action; the
 * data comes from the body.
 */
using CalvaTra.WebServer.Areas.Rentals.Models;
using CalvaTra.WebServer.Areas.Rentals.Services;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Controllers
{
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    [ApiController]
    public class RentalItemLogsController : ControllerBase
    {
        #region Constructors and Variables:

        private RentalItemLogEditMapper mapper;
        private RentalItemLogsService service;

        public RentalItemLogsController(RentalItemLogsService service, RentalItemLogEditMapper mapper)
        {
            this.mapper = mapper;
            this.service = service;
        }

        #endregion Constructors and Variables:

        [HttpGet("{id}")]
        public async Task<JsonResult> IndexAsync(string id)
        {
            // Fetches every log of one rental; sorting by ItemId groups the entries per item in
            // the response.
            var logs = await service.GetByRentalIdAsync(id);

            return new JsonResult(logs.OrderBy(l => l.ItemId)
                                    .Select(l => mapper.Map(l)).ToList());
        }

        [HttpPost("{rentalId}/items")]
        [HttpPost("item/{itemId}/items")]
        public async Task<JsonResult> Add([FromBody] RentalItemLogEdit logEdit)
        {
            // Each new log starts with Status 1, overwriting whatever the client sent.
            logEdit.Status = 1;
            return new JsonResult(mapper.Map(await service.AddAsync(mapper.Map(logEdit))));
        }

        [HttpPut("{rentalId}/items")]
        [HttpPut("item/{itemId}/items")]
        public async Task<JsonResult> Update([FromBody] RentalItemLogEdit logEdit)
        {
            // Loads the stored entity and maps the edit onto it instead of building a fresh
            // entity, so the update works on the tracked record.
            var log = await service.GetByIdAsync(logEdit.Id);
            mapper.Map(logEdit, log);

            return new JsonResult(mapper.Map(await service.UpdateAsync(log)));
        }

        [HttpDelete("{rentalId}/items")]
        [HttpDelete("item/{itemId}/items")]
        public async Task<IActionResult> Delete([FromBody] RentalItemLogEdit logEdit)
        {
            // Only Id is read from the body; the other fields are ignored.
            await service.DeleteAsync(logEdit.Id);

            return Ok();
        }

        [HttpGet("item/{id}")]
        public async Task<JsonResult> ItemIndexAsync(string id)
        {
            var logs = (await service.GetByItemIdAsync(id)).OrderBy(l => l.ItemId);
            var editLogs = logs.Select(l => mapper.Map(l)).ToList();

            return new JsonResult(editLogs);
        }

        [HttpGet("rental/{rentalId}")]
        public async Task<JsonResult> LastLogAsync(string rentalId)
        {
            // Returned as the service gives it, without the mapper.
            return new JsonResult(await service.GetLastLogAsync(rentalId));
        }
    }
}
