/*
 * Edits one rental type template. GET looks the template up by the query id and returns 404 when
 * nothing matches. POST passes the form-bound template to Update, so all of its properties are
 * marked modified and written as posted, then redirects to the rental type list.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.RentalTypes
{
    public class EditModel : PageModel
    {
        private CompanyDbContext context;

        public EditModel(CompanyDbContext context)
        {
            this.context = context;
        }

        [BindProperty]
        public RentalTypeTemplate RentalType { get; set; }

        public async Task<IActionResult> OnGetAsync(string id = null)
        {
            RentalType = await context.RentalTypeTemplates.FirstOrDefaultAsync(g => g.Id == id);

            if (RentalType == null)
            {
                return NotFound();
            }

            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            context.RentalTypeTemplates.Update(RentalType);
            await context.SaveChangesAsync();

            return Redirect("/rentals/rentaltypes");
        }
    }
}
