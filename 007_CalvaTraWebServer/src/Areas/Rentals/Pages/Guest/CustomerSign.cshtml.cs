/*
 * Lets a guest view a rental and sign it to confirm it. The GET handler loads the rental, its line
 * items, the customer and shipping contact, surcharges and two invoices. It then adds hour
 * readings from the item logs to each line and copies zip code state and city onto the contact
 * records for display. The POST handler reloads the rental by its posted Id and sets it to
 * Confirmed. It then stores the posted signature and redirects to a thank-you page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.WebServer.Areas.Rentals.Models;
using CalvaTra.WebServer.Areas.Rentals.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.Guest
{
    /// <summary>
    /// No sign-in is required, so the rental id in the query string is all that selects which
    /// rental is shown and signed.
    /// </summary>
    [AllowAnonymous]
    public class CustomerSignModel : PageModel
    {
        private readonly RentalsService rentalsService;
        private readonly RentalsRepository rentalsRepository;
        private readonly CompanyDbContext context;

        public CustomerSignModel(
            RentalsService rentalsService,
            CompanyDbContext context,
            RentalsRepository rentalsRepository)
        {
            this.rentalsService = rentalsService;
            this.context = context;
            this.rentalsRepository = rentalsRepository;
        }

        public bool CollectNewSignature { get; set; }
        public bool CustomersLink { get; set; }

        public List<RentalSurcharge> Surcharges { get; set; }

        public Invoice Invoice { get; set; }
        public Invoice ChargesInvoice { get; set; }

        /// <summary>
        /// The ns and cs flags default to false and are only copied into properties for the page to
        /// read.
        /// </summary>
        public async Task<IActionResult> OnGetAsync(string rentalId, bool signalr, bool ns = false, bool cs = false)
        {
            CollectNewSignature = ns;
            CustomersLink = cs;

            Rental = await rentalsService.GetByIdAsync(rentalId, true);
            Items = await rentalsService.RentalDetailsAsync(rentalId);

            var customer = await context.Customer.FirstOrDefaultAsync(c => c.Id == Rental.CustomerId);
            Customer = customer;

            var shippingCustomer = await context.Name.FirstOrDefaultAsync(c => c.Id == Rental.ShippingCustomerId);
            ShippingCustomer = shippingCustomer;

            Surcharges = await context.RentalSurcharges
                .Include(c => c.Item)
                .Where(c => c.RentalId == Rental.Id)
                .ToListAsync();

            // Invoices are matched by slip number: for rental number 1042, Invoice is the one with
            // slip "R-1042" and ChargesInvoice the one with "R+1042"; either stays null when no
            // invoice matches.
            Invoice = await context.Invoice.FirstOrDefaultAsync(i =>
                i.SlipNumber == "R-" + Rental.Number);

            ChargesInvoice = await context.Invoice.FirstOrDefaultAsync(i =>
                i.SlipNumber == "R+" + Rental.Number);

            var r = await rentalsRepository.GetByIdAsync(rentalId, true);
            foreach (var item in Items)
            {
                // Only logs with positive hours count, sorted ascending, so readings 120, 95 and
                // 130 give notes "95:130", and a single reading 95 gives "95:95".
                var logs = r.Logs
                    .Where(l => l.ItemId == item.ItemId)
                    .Where(l => l.Hours > 0)
                    .OrderBy(l => l.Hours)
                    .ToList();
                if (logs.Count > 0)
                    item.MaintenanceNotes = logs.First().Hours + ":" +
                                            logs.Last().Hours;
            }

            var lastZip = await context.ZipCode.FirstOrDefaultAsync(z => z.Id == customer.ZipCodeId);

            // The shipping contact is optional; when present, its MultiCodeY and MultiCodeZ carry
            // its zip code's state and city, or null if the zip is not found.
            if (ShippingCustomer != null)
            {
                var shipZip = await context.ZipCode.FirstOrDefaultAsync(z => z.Id == shippingCustomer.ZipCodeId);
                ShippingCustomer.MultiCodeY = shipZip?.State;
                ShippingCustomer.MultiCodeZ = shipZip?.City;
            }

            Customer.Field51 = lastZip?.State;
            Customer.Field52 = lastZip?.City;

            foreach (var item in Items)
            {
                // The newest positive-hours log by Added, for this item within this rental, gives
                // the item's current Hours, which stays null when there is none.
                var last = await context.RentalItemLogs
                    .Where(l => l.ItemId == item.ItemId)
                    .Where(l => l.Hours > 0)
                    .Where(l => l.RentalId == rentalId)
                    .OrderByDescending(l => l.Added)
                    .FirstOrDefaultAsync();
                item.Hours = last?.Hours;
            }

            return Page();
        }

        [BindProperty] public RentalDTO Rental { get; set; }
        public Customer Customer { get; set; }
        public Name ShippingCustomer { get; set; }

        [BindProperty] public string Signature { get; set; }

        public List<RentalDetailDTO> Items { get; set; }

        public async Task<IActionResult> OnPostAsync()
        {
            // Only Rental.Id and Signature are taken from the form; the rental is reloaded, so
            // other posted rental fields have no effect.
            var r = await rentalsService.GetByIdAsync(Rental.Id);
            var updated = r;

            updated.Status = RentalStatus.Confirmed;
            await rentalsService.UpdateAsync(updated);
            await rentalsService.AddSignatureAsync(Rental.Id, Signature);

            return Redirect("/rentals/guest/thankyou?signalr=true");
        }
    }
}
