/*
 * Adds a rental group from a posted form. The bound RentalGroup keeps whatever Id the form sent.
 * Added and Updated are both overwritten with the current local time, and after the save the
 * browser is redirected to the group list.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.RentalGroups
{
    public class AddModel : PageModel
    {
        private CompanyDbContext context;

        public AddModel(CompanyDbContext context)
        {
            this.context = context;
        }

        [BindProperty]
        public RentalGroup RentalGroup { get; set; }

        public async Task<IActionResult> OnPostAsync()
        {
            RentalGroup.Updated = DateTime.Now;
            RentalGroup.Added = DateTime.Now;

            context.RentalGroups.Add(RentalGroup);
            await context.SaveChangesAsync();
            return Redirect("/rentals/rentalgroups");
        }
    }
}
