/*
 * Lists rental groups ordered by name, deletes them in two steps, and imports new groups from item
 * stock codes. GetGroupsAsync fills RentalGroups, and GetDifferences reads that list, so every
 * handler that compares must load the groups first. GET sets NeedsImported when at least one stock
 * code has no matching group id. A delete first posts to the Delete handler, which only records
 * DeletingId and redisplays the list; ConfirmDelete then removes the group and saves.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.RentalGroups
{
    public class IndexModel : PageModel
    {
        private CompanyDbContext context;

        public List<RentalGroup> RentalGroups { get; set; }

        [BindProperty]
        public string DeletingId { get; set; }

        public bool NeedsImported { get; set; }

        public IndexModel(CompanyDbContext context)
        {
            this.context = context;
        }

        public async Task OnGet()
        {
            await GetGroupsAsync();

            int numberOfImports = (await this.GetDifferences()).Count();

            if (numberOfImports > 0)
            {
                this.NeedsImported = true;
            }
        }

        public async Task OnPostDeleteAsync(string id)
        {
            DeletingId = id;
            await GetGroupsAsync();
        }

        public async Task<IActionResult> OnPostConfirmDeleteAsync(string id)
        {
            var rentalGroup = await context.RentalGroups.FirstOrDefaultAsync(g => g.Id == id);
            context.RentalGroups.Remove(rentalGroup);
            await context.SaveChangesAsync();

            return Redirect("/rentals/rentalgroups");
        }

        public async Task<IActionResult> OnPostImportCodesAsync()
        {
            await this.GetGroupsAsync();

            var differences = await this.GetDifferences();

            // Each new group uses the stock code as both Id and Name. Nothing is written until the
            // single save after the loop.
            foreach (var newGroup in differences)
            {
                context.Add(new RentalGroup { Id = newGroup, Added = DateTime.Now, Name = newGroup, Updated = DateTime.Now });
            }

            await context.SaveChangesAsync();

            return Redirect("/rentals/rentalgroups");
        }

        public async Task<List<string>> GetDifferences()
        {
            // Example: stock codes EXC, EXC, A.B and an empty code reduce to the distinct list
            // EXC. Empty codes and codes containing a dot or comma are never imported.
            List<string> rentalGroups = await context.Item.GroupBy(i => i.StockCode).Select(c => c.Key).Where(c => !string.IsNullOrEmpty(c)).Where(C => !C.Contains(".") && !C.Contains(",")).ToListAsync();
            List<string> existingGroupIds = this.RentalGroups.Select(g => g.Id).ToList();

            // The comparison runs in memory with exact string matching, so with existing ids LIFT
            // and EXC the example above yields an empty list.
            return rentalGroups.Where(g => !existingGroupIds.Contains(g)).ToList();            
        }

        public async Task GetGroupsAsync()
        {
            List<RentalGroup> rentalGroups= await context.RentalGroups.OrderBy(g => g.Name).ToListAsync();
            this.RentalGroups = rentalGroups;
        }
    }
}
