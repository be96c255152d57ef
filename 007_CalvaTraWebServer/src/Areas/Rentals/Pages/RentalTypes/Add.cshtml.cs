/*
 * Adds a rental type template from a posted form. Unlike rental groups, the Id is replaced by a
 * new GUID string. Added and Updated are set to the current local time, and the page then
 * redirects to the rental type list.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.RentalTypes
{
    public class AddModel : PageModel
    {
        private CompanyDbContext context;

        public AddModel(CompanyDbContext context)
        {
            this.context = context;
        }

        [BindProperty]
        public RentalTypeTemplate RentalType { get; set; }

        public async Task<IActionResult> OnPostAsync()
        {
            RentalType.Updated = DateTime.Now;
            RentalType.Added = DateTime.Now;
            RentalType.Id = Guid.NewGuid().ToString();

            context.RentalTypeTemplates.Add(RentalType);
            await context.SaveChangesAsync();
            return Redirect("/rentals/rentaltypes");
        }
    }
}
