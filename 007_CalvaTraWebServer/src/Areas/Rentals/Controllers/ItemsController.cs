/*
 * Exposes a GET endpoint in the rentals area that returns every item from the company database
 * that has a non-empty stock code, serialized as JSON.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Areas.Rentals.Controllers
{
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    public class ItemsController : Controller
    {
        private CompanyDbContext context;

        public ItemsController(CompanyDbContext context)
        {
            this.context = context;
        }

        [HttpGet("list")]
        public async Task<JsonResult> ListAsync()
        {
            // The filter runs in the database query, so items whose StockCode is null or empty are
            // never loaded.
            var list = await context.Item.Where(i => !string.IsNullOrEmpty(i.StockCode)).ToListAsync();
            return Json(list);
        }
    }
}
