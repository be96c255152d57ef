/*
 * Maintains surcharge lines on rentals and keeps the rental's tax in step with them. Add, update
 * and delete each write the change through the surcharge repository, then call ChangeTaxCodeAsync
 * on the rentals service for the owning rental. Add and update then re-read the charge by id so
 * the caller gets the stored values. CheckAndAddOverageSurchargesAsync builds offsetting and
 * hour-overage surcharges from a rental's details and logs, saves them through the rentals
 * repository, and then recalculates tax the same way.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Areas.Rentals.Services
{
    public class RentalSurchargesService
    {
        private readonly RentalSurchargesRepository repository;
        private readonly RentalsService rentalsService;
        private readonly RentalsRepository rentalsRepository;

        public RentalSurchargesService(RentalSurchargesRepository repository, RentalsService rentalsService, RentalsRepository rentalsRepository)
        {
            this.repository = repository;
            this.rentalsService = rentalsService;
            this.rentalsRepository = rentalsRepository;
        }

        public async Task<RentalSurcharge> AddAsync(RentalSurcharge charge)
        {
            // Any posted ExtendedPrice is overwritten, for example quantity 3 at price 25.00 gives
            // 75.00.
            charge.ExtendedPrice = charge.Quantity * charge.Price;

            var newCharge = await repository.AddAsync(charge, true);

            var chargeId = newCharge.Id;

            await rentalsService.ChangeTaxCodeAsync(charge.RentalId);

            // detach to get resulting tax amount into DB
            repository.context.Entry(charge).State = EntityState.Detached;

            // The method returns the charge re-read by id rather than the object that was passed
            // in.
            return await this.GetByIdAsync(chargeId);
        }

        public async Task DeleteAsync(string id)
        {
            // The rental id is read before the delete because the charge is gone afterwards, yet
            // the tax recalculation still needs its rental.
            string rentalId = (await this.GetByIdAsync(id)).RentalId;

            await repository.DeleteAsync(id, true);

            await rentalsService.ChangeTaxCodeAsync(rentalId);
        }

        public async Task<RentalSurcharge> GetByIdAsync(string id)
        {
            var charge = await repository.GetByIdAsync(id, true);

            return charge;
        }

        public async Task<List<Item>> GetSurchargeItemsAsync()
        {
            // Only items whose Id is one of these five fixed codes are offered as surcharge items.
            var items = await repository.context.Item.Where(i => i.Id == ".WASH" || i.Id == ".HR" || i.Id == "FUD" || i.Id == "MISC" || i.Id == ".DMG").ToListAsync();

            return items;
        }

        public async Task<List<RentalSurcharge>> RentalSurchargesForRentalAsync(string rentalId)
        {
            // Charges whose TaxMode is X are left out of the list returned for a rental.
            var charges = await repository.context.RentalSurcharges.Where(c => c.RentalId == rentalId).Where(c => c.TaxMode != "X").ToListAsync();

            return charges;
        }

        public async Task<RentalSurcharge> UpdateAsync(RentalSurcharge charge)
        {
            charge.ExtendedPrice = charge.Quantity * charge.Price;

            await repository.UpdateAsync(charge, true, false);

            await rentalsService.ChangeTaxCodeAsync(charge.RentalId);

            // detach to get resulting tax amount into DB
            repository.context.Entry(charge).State = EntityState.Detached;

            var c = await this.GetByIdAsync(charge.Id);

            return c;
        }

        public async Task CheckAndAddOverageSurchargesAsync(string rentalId)
        {
            var rental = await this.rentalsRepository.GetByIdAsync(rentalId, true);

            // If the rental already has any .HR surcharge, the method returns with nothing saved,
            // so a repeat call does not add hour charges a second time.
            if (rental.Surcharges.Any(s => { return s.ItemId == ".HR"; }))
            {
                return;
            }

            foreach (var detail in rental.Details)
            {
                // The surcharge lookup sees charges added earlier in this loop, because they go
                // into the same rental.Surcharges collection, so one auto-order item is offset at
                // most once per call.
                var surcharge = rental.Surcharges.FirstOrDefault(d => d.ItemId == detail.Item.AutoOrderItemId);

                if (!string.IsNullOrEmpty(detail.Item.AutoOrderItemId) && surcharge == null)
                {
                    var otoDetail = rental.Details.FirstOrDefault(d => d.ItemId == detail.Item.AutoOrderItemId);

                    if (otoDetail != null)
                    {
                        // The new surcharge mirrors the matching detail with its sign flipped, for
                        // example a detail priced 150 with extended 300 gives a surcharge of -150
                        // and -300 at quantity 1.
                        rental.Surcharges.Add(new RentalSurcharge { Id = Guid.NewGuid().ToString(), Price = otoDetail.Price * -1, ExtendedPrice = otoDetail.ExtendedPrice * -1, Added = DateTime.Now, ItemId = otoDetail.ItemId, RentalId = rentalId, Quantity = 1 });
                    }
                }

                var itemLogs = rental.Logs.Where(l => l.ItemId == detail.ItemId).OrderBy(l => l.Added).ToList();

                if (itemLogs.Count > 1)
                {
                    // Hours are taken from the item's earliest and latest logs. For example, logs
                    // at 1200 and 2450 give 1250 hours; with HoursAllowed null the default of 1000
                    // leaves an overage of 250.
                    var totalHours = itemLogs.Last().Hours - itemLogs.First().Hours;

                    var overage = totalHours - (rental.HoursAllowed ?? 1000);

                    if (overage > 0)
                    {
                        // Spare10 holds the hourly rate, with empty meaning 0. For example, 12.5
                        // times an overage of 250 gives an extended price of 3125. Each detail
                        // with an overage adds its own .HR line.
                        var perHourCost = decimal.Parse(string.IsNullOrEmpty(detail.Item.Spare10) ? "0.0" : detail.Item.Spare10);
                        rental.Surcharges.Add(new RentalSurcharge { Added = DateTime.Now, Id = Guid.NewGuid().ToString(), ItemId = ".HR", RentalId = rental.Id, Price = perHourCost, Quantity = overage, ExtendedPrice = perHourCost * overage });
                    }
                }
            }

            await this.rentalsRepository.SaveChangesAsync();

            // The tax recalculation runs only after the new surcharges are saved, the same order
            // that AddAsync and UpdateAsync use.
            await rentalsService.ChangeTaxCodeAsync(rentalId);
        }
    }


}
