/*
 * Returns rental reports as JSON, querying CompanyDbContext directly rather than through a service
 * and mapping each rental with TaskViewListItemMapper.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.WebServer.Areas.Rentals.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Controllers
{
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    public class ReportsController : Controller
    {
        #region Constructors and Variables:

        private CompanyDbContext context;
        private TaskViewListItemMapper mapper;

        public ReportsController(CompanyDbContext context, TaskViewListItemMapper mapper)
        {
            this.context = context;
            this.mapper = mapper;
        }

        #endregion Constructors and Variables:

        public async Task<JsonResult> GetRentalsByCustomerAsync(string customerId)
        {
            // Customer and ShippingCustomer are loaded eagerly so the mapper can read them. The
            // filter runs in the database and ToListAsync materializes before mapping, so Map runs
            // in memory; no match yields an empty JSON array.
            var rentals = await context.Rentals.Include(r => r.Customer)
                                               .Include(r => r.ShippingCustomer)
                                               .Where(c => c.CustomerId == customerId)
                                               .ToListAsync();

            return Json(rentals.Select(r => mapper.Map(r)).ToList());
        }
    }
}
