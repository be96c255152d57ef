/*
 * Lists rental type templates in the order the database returns them and deletes them in two
 * posts. The Delete handler only stores the chosen id in DeletingId and reloads the list so the
 * page can ask for confirmation. ConfirmDelete then finds the template by id, removes it, saves
 * and redirects.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.RentalTypes
{
    public class IndexModel : PageModel
    {
        private CompanyDbContext context;

        public List<RentalTypeTemplate> RentalTypes { get; set; }

        [BindProperty]
        public string DeletingId { get; set; }

        public IndexModel(CompanyDbContext context)
        {
            this.context = context;
        }

        public async Task OnGet()
        {
            // No ordering is applied here, unlike the rental group list, which sorts by name.
            List<RentalTypeTemplate> rentalTypes = await context.RentalTypeTemplates.ToListAsync();
            this.RentalTypes = rentalTypes;
        }

        public async Task OnPostDeleteAsync(string id)
        {
            DeletingId = id;
            List<RentalTypeTemplate> rentalTypes = await context.RentalTypeTemplates.ToListAsync();
            this.RentalTypes = rentalTypes;
        }

        public async Task<IActionResult> OnPostConfirmDeleteAsync(string id)
        {
            var rentalTypeTemplate = await context.RentalTypeTemplates.FirstOrDefaultAsync(g => g.Id == id);
            context.RentalTypeTemplates.Remove(rentalTypeTemplate);
            await context.SaveChangesAsync();

            return Redirect("/rentals/rentaltypes");
        }
    }
}
