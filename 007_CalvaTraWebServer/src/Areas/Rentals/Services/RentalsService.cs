/*
 * Manages rental agreements: their detail lines, surcharges, computed tax lines, customer and
 * shipping addresses, contracts, signatures, notes, status and the delivery, pickup and yard task
 * lists. Most operations load a rental through the repositories, change the tracked entity and
 * save. Operations that change lines, customers or pickup mode then call ChangeTaxCodeAsync, which
 * removes the tax lines (TaxMode "X") and adds them again from the current totals. Because of
 * this, tax always has to be recalculated after the other changes have been saved or added to the
 * context. The task-list queries project rentals into TaskViewListItem rows and then fill in city
 * and state with one batched zip code lookup.
 */
namespace CalvaTra.WebServer.Areas.Rentals.Services
{
    using Core.CompanyDb.Repositories;
    using Core.Configuration.Database;
    using Core.Modules.Contacts.SMS.Services;
    using Core.Modules.Sales.Rentals.Repositories;
    using DataModels.Contacts;
    using DataModels.Rentals;
    using DataModels;
    using Humanizer;
    using Lib.Extensions;
    using Microsoft.AspNetCore.Http;
    using Microsoft.EntityFrameworkCore;
    using Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Claims;
    using System.Threading.Tasks;

    /// <summary>
    /// Service for rental agreements that sits over several repositories whose EF contexts it uses
    /// directly for queries, adds, removes and saves.
    /// </summary>
    public class RentalsService
    {
        private readonly RentalsRepository repository;
        private readonly RentalItemsRepository itemsRepository;
        private readonly RentalDTOMapper mapper;
        private readonly RentalDetailDTOMapper detailMapper;
        /// <summary>
        /// Provides the contract list and the context on which signature changes are saved.
        /// </summary>
        private readonly RentalContractsRepository contractsRepository;
        /// <summary>
        /// Only its SaveChangesAsync is called here, at the end of UpdateDetailAsync.
        /// </summary>
        private readonly RentalItemLogsRepository logsRepository;
        /// <summary>
        /// Sends the delivery text when a rental is set to Out with texting requested.
        /// </summary>
        private readonly SmsService smsService;

        public RentalsService(RentalsRepository repository, RentalDTOMapper mapper, RentalItemsRepository itemsRepository, RentalDetailDTOMapper detailMapper, RentalContractsRepository contractsRepository, RentalItemLogsRepository logsRepository, SmsService smsService)
        {
            this.repository = repository;
            this.itemsRepository = itemsRepository;
            this.mapper = mapper;
            this.detailMapper = detailMapper;
            this.contractsRepository = contractsRepository;
            this.logsRepository = logsRepository;
            this.smsService = smsService;
        }

        /// <summary>
        /// Adds detail to an existing rental.
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        /// <param name="detail">The detail line.</param>
        /// <returns>The added detail instance.</returns>
        public async Task<RentalDetailDTO> AddRentalDetailByIdAsync(string rentalId, RentalDetailDTO detail)
        {
            // Ties the incoming line to the rental before it is mapped and stored.
            detail.RentalId = rentalId;

            // A quantity of zero is treated as one, so a line added without a quantity still gets
            // a price.
            if (detail.Quantity == 0)
            {
                detail.Quantity = 1;
            }
            
            // The catalogue item supplies the group, tax mode and overage charge. When no item
            // matches, the line is stored as given and none of those fields are filled.
            var item = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == detail.ItemId);
            
            if (item != null)
            {
                // For example, Quantity 3 at Price 20 gives an ExtendedPrice of 60.
                detail.ExtendedPrice = detail.Quantity * detail.Price;
                detail.GroupId = item.StockCode;
                detail.TaxMode = item.TaxableString;
                // Spare10 holds the overage charge as text, and an empty value becomes 0.0.
                detail.OverageCharge = decimal.Parse(string.IsNullOrEmpty(item.Spare10) ? "0.0" : item.Spare10);
                
                // An item whose CoreChargeRevision is "*" brings in its AutoOrderItemId item as a
                // separate line with quantity 1 at that item's list price.
                if ((item.CoreChargeRevision == "*") && !string.IsNullOrEmpty(item.AutoOrderItemId))
                {
                    var autoDetail = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == item.AutoOrderItemId);
                    // This line is only added to the context here. It is written by the next save
                    // on that context.
                    await itemsRepository.context.RentalDetails.AddAsync(new RentalDetail
                        {
                            Id = Guid.NewGuid().ToString(),
                            ItemId = item.AutoOrderItemId,
                            RentalId = rentalId,
                            ListPrice = autoDetail.ListPrice,
                            Price = autoDetail.ListPrice,
                            Quantity = 1,
                            ExtendedPrice = autoDetail.ListPrice * 1,
                            Added = DateTime.Now
                        });
                }
            }

            // The line is stored before the tax is recalculated, so its extended price is part of
            // the taxable total.
            var rentalDetail = await itemsRepository.AddAsync(detailMapper.Map(detail));
            await ChangeTaxCodeAsync(rentalId);
            return detailMapper.Map(rentalDetail);
        }

        /// <summary>
        /// Adds a customer signature to the rental.
        /// </summary>
        /// <param name="rentalId">The id of the rental agreement.</param>
        /// <param name="signature">The signaure instance.</param>
        public async Task AddSignatureAsync(string rentalId, string signature)
        {
            // Loads the contract as well, so its HTML layout can be copied into the signature
            // record as the text that was signed.
            var rental = await repository.context.Rentals.Include(r => r.Contract).Include(r => r.ContractSignatures).FirstOrDefaultAsync(r => r.Id == rentalId);

            // Creates the collection when the rental has none, so the first signature can be
            // added.
            if (rental.ContractSignatures == null)
            {
                rental.ContractSignatures = new();
            }

            rental.ContractSignatures.Add(new RentalContractSignature()
            {
                Id = Guid.NewGuid().ToString(),
                Added = DateTime.Now,
                HtmlLayout = rental.Contract?.HtmlLayout,
                Signature = signature
            });
            
            // Saves through the contracts repository's context, which is the context used for the
            // query above.
            await contractsRepository.context.SaveChangesAsync();
        }

        /// <summary>
        /// Changes the contract of a rental.
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        /// <param name="contractId">The id of the contract.</param>
        public async Task ChangeContractAsync(string rentalId, string contractId)
        {
            // Only the contract reference changes. Signatures already captured keep their own copy
            // of the layout.
            var rental = await repository.GetByIdAsync(rentalId);
            rental.ContractId = contractId;
            await repository.context.SaveChangesAsync();
        }

        /// <summary>
        /// Change the customer of a rental.
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        /// <param name="customerId">The id of the customer.</param>
        /// <returns>The address result of the customer.</returns>
        public async Task<KendoAddressResult> ChangeCustomerAsync(string rentalId, string customerId)
        {
            var rental = await repository.Get().FirstOrDefaultAsync(r => r.Id == rentalId);
            // Saved before the tax is recalculated, because ChangeTaxCodeAsync falls back to the
            // customer's tax status.
            rental.CustomerId = customerId;
            await repository.SaveChangesAsync();
            // Detaches the entity so that the reloads in ChangeTaxCodeAsync and
            // GetAddressByRentalIdAsync do not return this tracked instance.
            repository.context.Entry(rental).State = EntityState.Detached;

            await ChangeTaxCodeAsync(rentalId);

            // Returns the bill-to customer's address so the caller can refresh its display after
            // the change.
            var address = await GetAddressByRentalIdAsync(rentalId, CustomerAddressType.Customer);

            return address;
        }

        /// <summary>
        /// Change the number of days allowed.
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        /// <param name="days">The number of days allowed.</param>
        public async Task<Rental> ChangeDaysAsync(string rentalId, int days)
        {
            // The rental is changed and saved, and the same tracked entity is returned rather than
            // a DTO.
            var rental = await repository.Get().FirstOrDefaultAsync(r => r.Id == rentalId);
            rental.Days = days;

            await repository.context.SaveChangesAsync();

            return rental;
        }

        /// <summary>
        /// Change the number of hours allowed.
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        /// <param name="hours">The number of hours allowed.</param>
        public async Task<Rental> ChangeHoursAsync(string rentalId, int hours)
        {
            // Works like ChangeDaysAsync, but sets the allowed hours.
            var rental = await repository.Get().FirstOrDefaultAsync(r => r.Id == rentalId);
            rental.HoursAllowed = hours;

            await repository.context.SaveChangesAsync();

            return rental;
        }

        /// <summary>
        /// Change shipping customer of a rental.
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        /// <param name="customerId">The id of the customer.</param>
        /// <returns>The address result of the customer.</returns>
        public async Task<KendoAddressResult> ChangeNameAsync(string rentalId, string customerId)
        {
            // Details are loaded so an existing delivery line can be found and removed.
            var rental = await repository.Get().Include(d => d.Details)
                .FirstOrDefaultAsync(r => r.Id == rentalId);
            rental.ShippingCustomerId = customerId;
            // A delivery line is any line whose item id starts with "DE".
            var deliveryDetail = rental.Details.FirstOrDefault(d => !string.IsNullOrEmpty(d.ItemId) && d.ItemId.StartsWith("DE"));
            // A rental that is delivered and has no delivery line gets one for item "DE5-10" at
            // that item's list price. This only happens when that item exists.
            if (!rental.IsCustomerPickup && deliveryDetail == null)
            {
                var delivery = await repository.context.Item.Where(i => i.Id == "DE5-10").FirstOrDefaultAsync();
                if (delivery != null)
                {
                    this.repository.context.Add(new RentalDetail()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Added = DateTime.Now,
                        ItemId = delivery.Id,
                        Quantity = 1,
                        Price = delivery.ListPrice,
                        ExtendedPrice = delivery.ListPrice,
                        RentalId = rental.Id,
                        ItemGroup = ""
                    });
                }
            }
            else if (string.IsNullOrEmpty(rental.ShippingCustomerId) || rental.IsCustomerPickup)
            {
                if (deliveryDetail != null)
                {
                    this.repository.context.Remove(deliveryDetail);
                }
            }
            

            await repository.SaveChangesAsync();
            // The rental and each of its lines are detached after saving, so the tax recalculation
            // below works from a fresh load that includes the added or removed delivery line.
            repository.context.Entry(rental).State = EntityState.Detached;

            foreach (var detail in rental.Details)
            {
                repository.context.Entry(detail).State = EntityState.Detached;
            }

            await ChangeTaxCodeAsync(rentalId);

            // The Name address type takes the shipping branch in GetAddressByRentalIdAsync.
            var address = await GetAddressByRentalIdAsync(rentalId, CustomerAddressType.Name);

            return address;
        }

        /// <summary>
        /// Change the tax code of the rental based on the address set.
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        public async Task ChangeTaxCodeAsync(string rentalId)
        {
            // Chooses the tax code first. A customer pickup uses the business tax from the "#"
            // setup record. A delivery uses the shipping customer's tax status, and if that is
            // blank, the bill-to customer's tax status.
            var rental = await repository.GetByIdAsync(rentalId);

            if (rental.IsCustomerPickup)
            {
                rental.TaxCode = (await repository.context.SystemSetup.FindAsync("#")).Tax;
            }
            else
            {
                rental.TaxCode = rental.ShippingCustomer?.TaxStatus;
            }

            if (string.IsNullOrWhiteSpace(rental.TaxCode))
            {
                rental.TaxCode = rental.Customer?.TaxStatus;
            }

            // The tax code is also the id of an item whose price or unit holds the tax rate.
            var item = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == rental.TaxCode);

            // Removes the earlier tax lines before adding new ones, so repeated calls replace the
            // tax rather than stacking it. If no tax item matches, the rental is left with no tax
            // lines.
            rental.Details.RemoveAll(s => s.TaxMode == "X");
            rental.Surcharges.RemoveAll(s => s.TaxMode == "X");

            if (item != null)
            {
                decimal taxPercentage = 0;

                // A nonzero list price is used as the percentage. Otherwise the unit text is
                // parsed without its trailing "%", so a unit of "7.5%" gives 7.5.
                if (item.ListPrice != 0)
                {
                    taxPercentage = item.ListPrice;
                } 
                else
                {
                    taxPercentage = decimal.Parse(item.Unit.TrimEnd('%'));
                }

                // Lines with TaxMode "E" are left out of the base. For example, lines of 100 and
                // of 50 (the latter "E") at 7.5% give a base of 100 and a tax of 100 × 7.5 × 0.01
                // = 7.50.
                var detailTaxableTotal = rental.Details.Where(d => d.TaxMode != "E").Sum(m => m.ExtendedPrice);
                var detailTaxPrice = detailTaxableTotal * taxPercentage * 0.01M;
                // The detail tax line is always added, even when the base is zero. It stores the
                // taxable base in ListPrice and the tax in Price and ExtendedPrice.
                rental.Details.Add(new RentalDetail()
                {
                    Id = Guid.NewGuid().ToString(),
                    RentalId = rental.Id,
                    ItemId = rental.TaxCode,
                    Price = detailTaxPrice,
                    ExtendedPrice = detailTaxPrice,
                    ListPrice = detailTaxableTotal,
                    TaxMode = "X",
                    ItemGroup = "",
                    Quantity = 1
                });

                var surchargeTaxableTotal = rental.Surcharges.Where(d => d.TaxMode != "E").Sum(m => m.ExtendedPrice);
                var surchargeTaxPrice = surchargeTaxableTotal * taxPercentage * 0.01M;

                // A surcharge tax line is added only when surcharges remain after the old tax
                // lines have been removed.
                if (rental.Surcharges.Count > 0)
                {
                    rental.Surcharges.Add(new RentalSurcharge()
                    {
                        Id = Guid.NewGuid().ToString(),
                        RentalId = rental.Id,
                        ItemId = rental.TaxCode,
                        Price = surchargeTaxPrice,
                        ExtendedPrice = surchargeTaxPrice,
                        ListPrice = surchargeTaxableTotal,
                        TaxMode = "X",
                        Quantity = 1
                    });
                }
            }

            // One save writes both the removals and the new tax lines.
            await repository.SaveChangesAsync();
        }

        /// <summary>
        /// Returns the list of rental contracts.
        /// </summary>
        public async Task<List<RentalContractDto>> RentalContractsAsync()
        {
            // The projection runs in the query, so only the id, name and notes are read.
            var result = await contractsRepository.Get().Select(c => new RentalContractDto
            {
                Id = c.Id,
                Name = c.Name,
                Notes = c.Notes
            }).ToListAsync();

            return result;
        }

        /// <summary>
        /// Deletes the detail line by item id
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        /// <param name="itemId">The id of the detail line.</param>
        /// <returns>The updated instance of the rental.</returns>
        public async Task<RentalDTO> DeleteByItemAsync(string rentalId, string itemId)
        {
            var rental = await repository.GetByIdAsync(rentalId);
            // Matches the line by its own id, limited to this rental. The itemId parameter is the
            // detail line's id, not a catalogue item id.
            var rentalDetail = await repository.context.RentalDetails.Where(d => d.RentalId == rentalId)
                .FirstOrDefaultAsync(r => r.Id == itemId);

            // Item logs for the same catalogue item on this rental are deleted together with the
            // line.
            var logs = await repository.context.RentalItemLogs.Where(l => l.RentalId == rental.Id && l.ItemId == rentalDetail.ItemId).ToListAsync();

            if (logs.Count > 0)
            {
                repository.context.RentalItemLogs.RemoveRange(logs);
            }

            repository.context.Remove(rentalDetail);
            // The deletion is saved before the tax is recalculated, so the removed line no longer
            // counts toward the taxable total.
            await repository.context.SaveChangesAsync();
            await ChangeTaxCodeAsync(rental.Id);
            // Reloads the rental after the tax change, so the returned DTO includes the new tax
            // lines.
            return mapper.Map(await repository.GetByIdAsync(rentalId));
        }

        /// <summary>
        /// Gets the home address of the business.
        /// </summary>
        /// <returns>The address result of the business.</returns>
        public async Task<KendoAddressResult> GetHomeAddress()
        {
            // The business address comes from the first setup record whose id starts with "#".
            // State and town come from the matching zip code record.
            var address = await repository.context.SystemSetup.FirstOrDefaultAsync(s => s.Id.StartsWith("#"));
            var zip = await repository.context.ZipCode.FirstOrDefaultAsync(z => z.Id == address.ZipCodeId);

            return new KendoAddressResult()
            {
                Line1 = address.StreetAddress,
                PostalCode = address.ZipCodeId,
                State = zip.State,
                Town = zip.City
            };
        }

        /// <summary>
        /// Gets the rental agreement by id.
        /// </summary>
        /// <param name="id">The id of the rental agreement.</param>
        /// <param name="track">Instructs the reader to track the object.</param>
        /// <returns>The rental agreement instance.</returns>
        public async Task<RentalDTO> GetByIdAsync(string id, bool track = true)
        {
            // The track flag is passed to the repository unchanged.
            return mapper.Map(await repository.GetByIdAsync(id, track));
        }

        /// <summary>
        /// Gets the rental by number.
        /// </summary>
        /// <param name="number">The rental number (e.g., 20220001).</param>
        /// <returns>The rental DTO instance.</returns>
        public async Task<RentalDTO> GetByNumberAsync(long number)
        {
            // Only the id is read here. The full rental is then loaded through GetByIdAsync.
            var id = await repository.context.Rentals.Where(r => r.Number == number)
                .Select(r => r.Id)
                .FirstOrDefaultAsync();

            // An unknown number raises ArgumentException instead of returning null.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException($"Rental number {number} does not exist!");
            }

            return await GetByIdAsync(id);
        }

        /// <summary>
        /// Gets the address by the rental id.
        /// </summary>
        /// <param name="rentalId">The id of the rental agreement.</param>
        /// <returns>The address result instance.</returns>
        public async Task<KendoAddressResult> GetAddressByRentalIdAsync(string rentalId, CustomerAddressType type)
        {
            // Loaded with tracking off, since it is only read.
            var rental = await repository.GetByIdAsync(rentalId, false);

            // The Customer type returns the bill-to customer. Any other type, including Name,
            // returns the shipping customer.
            if (type == DataModels.Rentals.CustomerAddressType.Customer)
            {
                if (rental.Customer is not null)
                {
                    var zipCode = await repository.context.ZipCode.FirstOrDefaultAsync(c => c.Id == rental.Customer.ZipCodeId);

                    // The city is shown in title case, so "SPRINGFIELD" becomes "Springfield". A
                    // missing zip record leaves state and town empty.
                    return new KendoAddressResult()
                    {
                        Line1 = rental?.Customer?.StreetAddress,
                        PostalCode = rental?.Customer.ZipCodeId,
                        State = zipCode?.State ?? "",
                        Town = zipCode is not null ? zipCode.City.Transform(To.LowerCase, To.TitleCase) : "",
                        Name = rental?.Customer?.Name,
                        CustomerCode = rental?.CustomerId,
                        Phone1 = rental.Customer.HomePhone,
                        Phone2 = rental.Customer.OfficePhone
                    };
                }

                // A rental with no customer returns an empty address instead of null.
                return new KendoAddressResult();
            }
            else // shipping customer
            {
                if (rental.ShippingCustomer is not null)
                {
                    var zipCode = await repository.context.ZipCode.FirstOrDefaultAsync(c => c.Id == rental.ShippingCustomer.ZipCodeId);

                    // Unlike the customer branch, this one takes the name from FullName and fills
                    // in no phone numbers.
                    return new KendoAddressResult()
                    {
                        Line1 = rental?.ShippingCustomer?.StreetAddress,
                        PostalCode = rental?.ShippingCustomer.ZipCodeId,
                        State = zipCode?.State ?? "",
                        Town = zipCode is not null ? zipCode.City.Transform(To.LowerCase, To.TitleCase) : "",
                        Name = rental?.ShippingCustomer?.FullName,
                        CustomerCode = rental.ShippingCustomerId
                    };
                }

                // A rental with no shipping customer returns an empty address.
                return new KendoAddressResult();
            }
            
        }
        
        /// <summary>
        /// Builds the delivery and pickup task rows for rentals that are delivered and have a
        /// shipping customer. GetPickupsAsync and GetDeliveriesAsync then filter and sort these
        /// rows.
        /// </summary>
        internal async Task<List<TaskViewListItem>> GetTaskViewListItemsAsync()
        {
            // The projection runs in the database. The items summary joins the descriptions of
            // lines that have a stocked item, skipping tax lines.
            var rentals = await repository.Get()
                .Include(x => x.Customer)
                .Include(c => c.Details)
                .ThenInclude(d => d.Item)
                .Include(c => c.ShippingCustomer)
                .Where(r => !r.IsCustomerPickup && !string.IsNullOrEmpty(r.ShippingCustomerId))
                .Select(r => new TaskViewListItem
                {
                    Address = (string.IsNullOrEmpty(r.ShippingCustomerId) ? r.Customer.StreetAddress : r.ShippingCustomer.StreetAddress),
                    PostalCode = (string.IsNullOrEmpty(r.ShippingCustomerId) ? r.Customer.ZipCodeId : r.ShippingCustomer.ZipCodeId),
                    CustomerName = (r.Customer != null ? r.Customer.Name : ""),
                    Delivery = r.DeliveryDate,
                    Pickup = r.PickupDate,
                    ItemsSummary = string.Join(',', r.Details.Where(d => d.Item != null && d.TaxMode != "X" && !string.IsNullOrEmpty(d.Item.StockCode)).Select(d => d.Item.Description)),
                    Number = r.Number,
                    Status = (int)r.Status,
                    RentalId = r.Id,
                    DeliveryNotes = r.DeliveryNotes,
                    PickupNotes = r.PickupNotes,
                    DeliverBy = r.DeliverBy ?? new DateTime(),
                    Notes = r.Notes,
                    Phone1 = (string.IsNullOrEmpty(r.ShippingCustomerId) ? r.Customer.HomePhone : r.ShippingCustomer.Phone),
                    Phone2 = (string.IsNullOrEmpty(r.CustomerId) ? null : r.Customer.OfficePhone)
                }
            ).ToListAsync();

            // Zip codes are looked up in one query for all distinct postal codes, not once per
            // row.
            var ids = rentals.Select(i => i.PostalCode).Distinct().ToList();

            var result = await this.repository.context.ZipCode.Where(z => ids.Contains(z.Id)).ToListAsync();

            foreach (var item in rentals)
            {
                // City and state stay null when the postal code has no zip record.
                var zip = result.FirstOrDefault(c => c.Id == item.PostalCode);
                item.City = zip?.City;
                item.State = zip?.State;
            }

            return rentals;
        }

        /// <summary>
        /// Rentals that are Out or PartialIn. PartialIn rows come first because true sorts after
        /// false in a descending order. Each group is then ordered by the calendar date of pickup.
        /// </summary>
        public async Task<List<TaskViewListItem>> GetPickupsAsync()
        {
            var items = await GetTaskViewListItemsAsync();
            return items.Where(i => i.Status == (int)RentalStatus.Out || i.Status == (int)RentalStatus.PartialIn).OrderByDescending(i => i.Status == (int)RentalStatus.PartialIn).ThenBy(i => i.Pickup?.Date).ToList();
        }

        /// <summary>
        /// New rentals, ordered by delivery date and then by the deliver-by hour and minute within
        /// that day.
        /// </summary>
        public async Task<List<TaskViewListItem>> GetDeliveriesAsync()
        {
            var items = await GetTaskViewListItemsAsync();
            return items.Where(i => i.Status == (int)RentalStatus.New).OrderBy(i => i.Delivery?.Date).ThenBy(i => i.DeliverBy.Hour).ThenBy(i => i.DeliverBy.Minute).ToList();
        }

        /// <summary>
        /// Builds the same rows for customer-pickup rentals, for work done at the yard. DeliverBy
        /// is not set here, so it keeps its default.
        /// </summary>
        public async Task<List<TaskViewListItem>> GetYardTaskViewListItemsAsync()
        {
            var rentals = await repository.Get()
                .Include(c => c.Customer)
                .Include(c => c.Details)
                .ThenInclude(d => d.Item)
                .Include(c => c.ShippingCustomer)
                .Where(r => r.IsCustomerPickup)
                .Select(r => new TaskViewListItem
                {
                    Address = (string.IsNullOrEmpty(r.ShippingCustomerId) ? r.Customer.StreetAddress : r.ShippingCustomer.StreetAddress),
                    PostalCode = (string.IsNullOrEmpty(r.ShippingCustomerId) ? r.Customer.ZipCodeId : r.ShippingCustomer.ZipCodeId),
                    CustomerName = (r.Customer != null ? r.Customer.Name : ""),
                    Delivery = r.DeliveryDate,
                    Pickup = r.PickupDate,
                    ItemsSummary = string.Join(',', r.Details.Where(d => d.Item != null && d.TaxMode != "X" && !string.IsNullOrEmpty(d.Item.StockCode)).Select(d => d.Item.Description)),
                    Number = r.Number,
                    Status = (int)r.Status,
                    RentalId = r.Id,
                    DeliveryNotes = r.DeliveryNotes,
                    PickupNotes = r.PickupNotes,
                    Notes = r.Notes,
                    Phone1 = (string.IsNullOrEmpty(r.ShippingCustomerId) ? r.Customer.HomePhone : r.ShippingCustomer.Phone),
                    Phone2 = (string.IsNullOrEmpty(r.CustomerId) ? null : r.Customer.OfficePhone)
                }
            ).ToListAsync();

            // Works like GetTaskViewListItemsAsync: one batched zip lookup fills city and state.
            var ids = rentals.Select(i => i.PostalCode).Distinct().ToList();

            var result = await this.repository.context.ZipCode.Where(z => ids.Contains(z.Id)).ToListAsync();

            foreach (var item in rentals)
            {
                var zip = result.FirstOrDefault(c => c.Id == item.PostalCode);
                item.City = zip?.City;
                item.State = zip?.State;
            }

            return rentals;
        }

        /// <summary>
        /// Gets all the rental instances.
        /// </summary>
        /// <returns>The list of rental instances.</returns>
        public async Task<List<RentalDTO>> ListAsync()
        {
            // The details are included, so the mapper can see each rental's lines.
            var result = await repository.Get().Include(r => r.Details)
                .Select(r => this.mapper.Map(r))
                .ToListAsync();
            return result;
        }

        /// <summary>
        /// Gets the details of the rental agreement.
        /// </summary>
        /// <param name="rentalId">The id of the rental agreement.</param>
        /// <returns>List of rental details.</returns>
        public async Task<List<RentalDetailDTO>> RentalDetailsAsync(string rentalId)
        {
            var result = await itemsRepository.Get().Where(d => d.RentalId == rentalId).Include(d => d.Item).ToListAsync();
            // False sorts before true, so ordinary lines come first, then delivery lines (id
            // starts with "DE" and description contains "Delivery"), then tax lines. Within each
            // group the highest extended price comes first.
            return result.Select(i => this.detailMapper.Map(i)).OrderBy(i => i.TaxMode == "X").ThenBy(i => i.ItemId != null && i.ItemId.StartsWith("DE") && i.ItemDescription != null && i.ItemDescription.Contains("Delivery")).ThenByDescending(i => i.ExtendedPrice).ToList();
        }

        /// <summary>
        /// Set the status of the rental.
        /// </summary>
        /// <param name="rentalId">The id of the rental agreement.</param>
        /// <param name="status">The new status of the rental.</param>
        /// <returns>The updated status of the rental.</returns>
        public async Task<RentalStatus> SetStatusAsync(string rentalId, RentalStatus status, HttpRequest request = null, ClaimsPrincipal claims = null, bool text = false)
        {
            // Includes the customer for the text message and the logs for the item status update.
            var rental = await repository.Get().Where(r => r.Id == rentalId).Include(r => r.Details)
                .Include(r => r.Customer)
                .Include(r => r.Logs)
                .FirstOrDefaultAsync();

            rental.Status = status;

            // A text is sent only on a change to Out, only when texting was requested, and only to
            // a customer with an office phone. The request and the claims must then be supplied,
            // because both are read here.
            if (rental.Status == RentalStatus.Out && rental.Customer is not null && !string.IsNullOrEmpty(rental.Customer.OfficePhone) && text)
            {
                // Only the final part is interpolated. The {companyShortName} and {baseUrl} parts
                // reach SendMessageAsync unchanged. The phone number loses its parentheses and
                // hyphens and is given a "+1" prefix.
                await smsService.SendMessageAsync("A message from {companyShortName}: Your equipment has been delivered. The contract and signature (if applicable) can be reviewed here: {baseUrl}/rentals/guest/customersign/" + $"{rental.Id} Thank-you for your business!", rental.Customer?.Name, "+1" + rental.Customer?.OfficePhone.Replace(")", "").Replace("(", "").Replace("-", ""), request.GetCompanyId(), null, claims.Identity.Name, "customer", rental.Customer.Id);
            }
            // Takes the most recently added log for each catalogue item, so only the latest entry
            // per item changes status.
            IEnumerable<RentalItemLog> logs = rental.Logs.GroupBy(l => l.ItemId).Select(g => g.OrderByDescending(l => l.Added).FirstOrDefault());

            foreach (var log in logs)
            {
                // Out marks the latest logs Out, and Returned marks them In. Other statuses leave
                // the logs unchanged.
                if (status == RentalStatus.Out)
                {
                    log.Status = RentalServiceStatus.Out;
                }
                else if (status == RentalStatus.Returned)
                {
                    log.Status = RentalServiceStatus.In;
                }
            }

            // One save writes the rental status and the log changes together.
            await this.repository.SaveChangesAsync();
            return rental.Status;
        }

        /// <summary>
        /// Updates the rental summary.
        /// </summary>
        /// <param name="rental">The DTO of the rental.</param>
        /// <param name="detach">True, detaches the entity from the repository.</param>
        /// <returns>The rental DTO instance.</returns>
        public async Task<RentalDTO> UpdateAsync(RentalDTO rental, bool detach = false)
        {
            // The DTO is mapped to an entity and updated by the repository. The returned entity is
            // then mapped back.
            var entity = await repository.UpdateAsync(mapper.Map(rental));

            // Detaching lets a later load of the same rental read from the database instead of
            // returning this instance.
            if (detach)
            {
                repository.context.Entry(entity).State = EntityState.Detached;
            }

            return mapper.Map(entity);
        }

        /// <summary>
        /// Updates the rental detail.
        /// </summary>
        /// <param name="detail">The rental detail DTO.</param>
        /// <returns>The rental detail DTO.</returns>
        public async Task<RentalDetailDTO> UpdateDetailAsync(RentalDetailDTO detail)
        {
            var rental = await repository.GetByIdAsync(detail.RentalId);
            // The new item is looked up before the DTO is mapped over the existing line, so a
            // change of item can be detected.
            var newItem = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == detail.ItemId);
            var existing = await itemsRepository.Get().Where(d => d.Id == detail.Id).FirstOrDefaultAsync();
            // The previous item id is taken before mapping overwrites the line's fields.
            var previousItemId = existing?.ItemId;
            this.detailMapper.Map(detail, existing);

            // As when adding a line, a "*" item adds its auto-order item as a new line, once: when
            // the line is changed to that item, not on each later edit of it.
            if (newItem != null && newItem.Id != previousItemId && newItem.CoreChargeRevision == "*" && !string.IsNullOrEmpty(newItem.AutoOrderItemId))
            {
                // The added line is only put into the context here. It is written by a later save
                // on that context.
                var autoDetail = await itemsRepository.context.Item.FirstOrDefaultAsync(i => i.Id == newItem.AutoOrderItemId);
                await itemsRepository.context.RentalDetails.AddAsync(new RentalDetail
                    {
                        Id = Guid.NewGuid().ToString(),
                        ItemId = newItem.AutoOrderItemId,
                        RentalId = rental.Id,
                        ListPrice = autoDetail.ListPrice,
                        Price = autoDetail.ListPrice,
                        Quantity = 1,
                        ExtendedPrice = autoDetail.ListPrice * 1,
                        Added = DateTime.Now
                    });
            }

            // The line is stored before the tax is recalculated. The description comes from the
            // newly chosen item.
            var update = this.detailMapper.Map(await itemsRepository.UpdateAsync(existing));
            update.ItemDescription = newItem?.Description;
            await ChangeTaxCodeAsync(rental.Id);
            // This last save writes any pending changes on the logs repository's context.
            await logsRepository.SaveChangesAsync();
            return update;
        }

        /// <summary>
        /// Updates or adds note to the rental agreement.
        /// </summary>
        /// <param name="rentalId">The rental id.</param>
        /// <param name="driver">The driver type for this note.</param>
        /// <param name="notes">The text of the notes.</param>
        /// <returns>The rental DTO.</returns>
        public async Task<RentalDTO> UpdateNotes(string rentalId, NoteTypes driver, string notes)
        {
            var agreement = await repository.GetByIdAsync(rentalId);

            // A note type other than Delivery, Pickup or Rental changes nothing, but the rental is
            // still saved and returned.
            if (driver == NoteTypes.Delivery)
            {
                agreement.DeliveryNotes = notes;
            }
            else if (driver == NoteTypes.Pickup)
            {
                agreement.PickupNotes = notes;
            }
            else if (driver == NoteTypes.Rental)
            {
                agreement.Notes = notes;
            }

            await repository.SaveChangesAsync();
            return mapper.Map(agreement);
        }

        /// <summary>
        /// Update customer yard pickup.
        /// </summary>
        /// <param name="rentalId">The id of the rental.</param>
        /// <param name="pickup">Pickup value</param>
        public async Task UpdateCustomerPickupAsync(string rentalId, bool pickup)
        {
            var rental = await repository.GetByIdAsync(rentalId);
            rental.IsCustomerPickup = pickup;
            // Saved before the tax is recalculated, because pickup mode decides which tax code
            // ChangeTaxCodeAsync uses.
            await repository.UpdateAsync(rental);

            await ChangeTaxCodeAsync(rentalId);
        }
    }
}
