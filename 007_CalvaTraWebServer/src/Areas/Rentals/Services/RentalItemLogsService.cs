/*
 * Reads and writes rental item log records through a repository. AddAsync and UpdateAsync save the
 * passed entity, detach it from the repository's context, and then reload it by id so the caller
 * gets a copy with its Item loaded. The read methods filter logs by log id, rental id or item id.
 * GetLastLogsAsync uses raw SQL to pick the newest log for each item.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Rentals;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;

namespace CalvaTra.WebServer.Areas.Rentals.Services
{
    public class RentalItemLogsService
    {
        private readonly RentalItemLogsRepository repository;
        private readonly RentalSurchargesService surchargesService;
        private readonly RentalsService rentalsService;

        public RentalItemLogsService(RentalItemLogsRepository repository,
                                     RentalSurchargesService surchargesService, RentalsService rentalsService)
        {
            this.repository = repository;
            this.surchargesService = surchargesService;
            this.rentalsService = rentalsService;
        }

        public async Task<RentalItemLog> AddAsync(RentalItemLog RentalItemLog)
        {
            string newId = (await repository.AddAsync(RentalItemLog, true)).Id;
            // Detaching the saved instance lets the GetByIdAsync call that follows build its
            // result from the database, instead of reusing the tracked object the caller passed
            // in.
            repository.context.Entry(RentalItemLog).State = EntityState.Detached;

            RentalItemLog result = await GetByIdAsync(newId);
            return result;
        }

        public async Task DeleteAsync(string id)
        {
            await repository.DeleteAsync(id, true);
        }

        public async Task<RentalItemLog> GetByIdAsync(string id)
        {
            // Returns null when no log has this id.
            RentalItemLog Rental = await repository.Get(true)
                                         .Where(l => l.Id == id)
                                         .Include(l => l.Item).FirstOrDefaultAsync();
            return Rental;
        }

        public async Task<List<RentalItemLog>> GetByRentalIdAsync(string id)
        {
            List<RentalItemLog> Rental = await repository.Get(true)
                                         .Where(l => l.RentalId == id)
                                         .Include(l => l.Item).ToListAsync();
            return Rental;
        }

        public async Task<List<RentalItemLog>> GetByItemIdAsync(string itemId)
        {
            List<RentalItemLog> r = await repository.Get(true).Where(l => l.ItemId == itemId).ToListAsync();
            return r;
        }

        public async Task<RentalItemLog> UpdateAsync(RentalItemLog RentalItemLog)
        {
            // Any non-empty maintenance notes override the caller's status with Pending before the
            // save. Null or empty notes leave the status as sent.
            if (!String.IsNullOrEmpty(RentalItemLog.MaintenanceNotes))
            {
                RentalItemLog.Status = RentalServiceStatus.Pending;
            }

            await repository.UpdateAsync(RentalItemLog, true, false);
            repository.context.Entry(RentalItemLog).State = EntityState.Detached;
            RentalItemLog result = await GetByIdAsync(RentalItemLog.Id);
            return result;
        }

        public async Task<List<RentalItemLog>> GetLastLogsAsync()
        {
            // Numbers each item's logs from the newest Added value down and keeps only row 1. For
            // example, if item A has logs added at 10:00 and 11:00, only the 11:00 log is
            // returned. Items with no logs do not appear.
            List<RentalItemLog> logs = await repository.context.RentalItemLogs.FromSqlInterpolated(
            $@"WITH all_ids AS (SELECT id, row_number() OVER(PARTITION BY item_id ORDER BY added DESC) as row_number FROM rental_item_logs) SELECT * FROM rental_item_logs WHERE rental_item_logs.id IN (SELECT id FROM all_ids WHERE row_number = 1);").ToListAsync();
            return logs;
        }

        public async Task<RentalItemLog> GetLastLogAsync(string rentalId)
        {
            // Sorts by Added in ascending order and takes the last entry, which is the rental's
            // most recent log. Returns null if the rental has no logs.
            RentalItemLog rental = await repository.Get(true).Where(r => r.RentalId == rentalId).OrderBy(a => a.Added).LastOrDefaultAsync();
            return rental;
        }
    }
}
