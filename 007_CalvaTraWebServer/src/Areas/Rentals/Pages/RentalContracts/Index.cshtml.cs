/*
 * Lists rental contracts and runs a two-step delete. GET and the first delete post both load every
 * contract from the repository. The first post also records the clicked row's id in DeletingId so
 * the page can show a confirm step for that row. The confirm post loads the entity by id, deletes
 * it and redirects to the list.
 */
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;
using CalvaTra.DataModels.Rentals;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.RentalContracts
{
    public class IndexModel : PageModel
    {
        private readonly RentalContractsRepository contractsRepository;

        public List<RentalContract> RentalContracts { get; set; }

        [BindProperty]
        public string DeletingId { get; set; }

        public IndexModel(RentalContractsRepository contractsRepository)
        {
            this.contractsRepository = contractsRepository;
        }

        public async Task OnGet()
        {
            await GetContractsAsync();
        }

        public async Task GetContractsAsync()
        {
            // ToListAsync runs the repository query and fills RentalContracts for the page to
            // render.
            this.RentalContracts = await contractsRepository.Get().ToListAsync();
        }

        //this handles when the delete button on one of the rows is clicked
        public async Task OnPostDeleteAsync(string id)
        {
            // The handler returns no result, so the page renders directly with DeletingId set.
            this.DeletingId = id;
            await GetContractsAsync();
        }

        //this handles when the delete a row's confirm button is clicked
        public async Task<IActionResult> OnPostConfirmDeleteAsync(string id)
        {
            var entity = await contractsRepository.GetByIdAsync(id);
            await contractsRepository.DeleteAsync(entity);

            // The redirect makes the browser issue a fresh GET, which rebuilds the list without
            // the deleted contract.
            return Redirect("/rentals/rentalcontracts");
        }
    }
}
