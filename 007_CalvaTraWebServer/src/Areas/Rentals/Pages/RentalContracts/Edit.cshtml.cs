/*
 * Loads one rental contract into a form and saves the user's edits back. GET looks up the stored
 * entity by id, maps it through the injected mapper into the bound RentalContract DTO, and answers
 * 404 for an empty id or a null mapping. POST receives that DTO from the form, reloads the entity
 * by its Id, copies the editable fields onto it, updates it through the repository, and redirects
 * to the contract list.
 */
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;
using CalvaTra.WebServer.Areas.Rentals.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.RentalContracts
{
    public class EditModel : PageModel
    {
        private readonly RentalContractsRepository contractsRepo;
        private readonly RentalContractDtoMapper mapper;

        /// <summary>
        /// Bound from the posted form, so the form must send Id back for OnPostAsync to find the
        /// entity.
        /// </summary>
        [BindProperty]
        public RentalContractDto RentalContract { get; set; }

        public EditModel(RentalContractsRepository contractsRepo, RentalContractDtoMapper mapper)
        {
            this.contractsRepo = contractsRepo;
            this.mapper = mapper;
        }

        public async Task<IActionResult> OnGetAsync(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return NotFound();
            }
            RentalContract = mapper.Map(await contractsRepo.GetByIdAsync(id));
            if (RentalContract == null)
            {
                return NotFound();
            }
            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // Only name, notes, HTML layout and bill code are copied, so any other stored fields
            // keep their loaded values.
            var contract = await contractsRepo.GetByIdAsync(RentalContract.Id);
            contract.Name = RentalContract.Name;
            contract.Notes = RentalContract.Notes;
            contract.HtmlLayout = RentalContract.HtmlLayout;
            contract.BillCode = RentalContract.BillCode;
            await contractsRepo.UpdateAsync(contract);
            return Redirect("/rentals/rentalcontracts");
        }
    }
}
