/*
 * Rental edit page that accepts either a rental id or a rental number. When the id parses as an
 * integer, for example 1042, the rental with that number is fetched and the browser is redirected
 * to this page with the rental's own Id. Any other id renders the page directly.
 */
using CalvaTra.WebServer.Areas.Rentals.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.Scheduler
{
    public class RentalEditModel : PageModel
    {
        private RentalsService rentalsService;

        public RentalEditModel(RentalsService rentalsService)
        {
            this.rentalsService = rentalsService;
        }

        public async Task<IActionResult> OnGet(string id = null)
        {
            if (int.TryParse(id, out int number))
            {
                var rental = await this.rentalsService.GetByNumberAsync(number);

                return Redirect($"/rentals/scheduler/rentalEdit?id={rental.Id}");
            }

            return Page();
        }
    }
}
