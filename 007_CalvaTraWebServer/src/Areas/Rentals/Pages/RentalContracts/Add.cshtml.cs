/*
 * Creates rental contracts from a posted form. The bound Contract carries the name, notes and HTML
 * layout. The POST handler copies them into a new RentalContract with a fresh GUID id and the
 * local time as Added, passes it to the contracts repository, and redirects to the contract list.
 */
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;
using CalvaTra.DataModels.Rentals;
using CalvaTra.WebServer.Areas.Rentals.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.RentalContracts
{
    public class AddModel : PageModel
    {
        [BindProperty]
        public RentalContractDto Contract { get; set; } = new RentalContractDto();
        private RentalContractsRepository contractRepo;

        public AddModel(RentalContractsRepository contractRepo)
        {
            this.contractRepo = contractRepo;
        }

        public void OnGet()
        {
        }

        public async Task<IActionResult> OnPost()
        {
            // Any id the form might carry is ignored, because the entity always gets a newly
            // generated GUID string.
            var rentalContract = new RentalContract
            {
                Id = Guid.NewGuid().ToString(),
                HtmlLayout = Contract.HtmlLayout,
                Name = Contract.Name,
                Notes = Contract.Notes,
                Added = DateTime.Now
            };

            await this.contractRepo.AddAsync(rentalContract, true);
            return Redirect("/rentals/rentalcontracts");
        }
    }
}
