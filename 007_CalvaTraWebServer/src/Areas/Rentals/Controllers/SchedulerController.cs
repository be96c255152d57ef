/*
 * Exposes the HTTP endpoints for the rentals scheduler, backed by the company database context and
 * the rentals repository and services. Create, Update and Delete handle a scheduler task's rental
 * and its dates. GetGroups builds a flat tree of rental groups and the items whose comma-separated
 * StockCode names a group. Other endpoints serve searches for items, customers and names, and
 * change prices, contracts, dates and status. SetDatesAsync updates the rental's dates, then keeps
 * one "Pickup" and one "Delivery" RentalDate row in step with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Rentals;
using CalvaTra.WebServer.Areas.Rentals.Models;
using CalvaTra.WebServer.Areas.Rentals.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace CalvaTra.WebServer.Areas.Rentals.Controllers
{
    /// <summary>
    /// Every route here sits under api/rentals/Scheduler, with the area token taken from the Area
    /// attribute and the controller token from the class name, so Create answers POST
    /// api/rentals/Scheduler/kendoTask.
    /// </summary>
    [Area("rentals"), Route("api/[area]/[controller]")]
    public class SchedulerController : Controller
    {
        // Settings when sending a kendo task as a JSON response.
        private JsonSerializerSettings JsonSettings { get; set; } = new JsonSerializerSettings()
                                                                   {
                                                                       ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver()
                                                                   };

        // Services
        private readonly CompanyDbContext       context;
        /// <summary>
        /// All dependencies come through the constructor, and context is the same instance the
        /// repository-free queries and SaveChanges calls below share.
        /// </summary>
        private readonly RentalItemLogsService  logsService;
        private readonly RentalsRepository      rentalsRepository;
        private readonly RentalsService         rentalsService;
        private readonly RentalDetailDTOMapper  detailMapper;

        public SchedulerController(CompanyDbContext context, RentalsRepository rentalsRepository, RentalsService rentalsService,
                                   RentalItemLogsService logsService, RentalDetailDTOMapper detailMapper)
        {
            this.context           = context;
            this.logsService       = logsService;
            this.rentalsRepository = rentalsRepository;
            this.rentalsService    = rentalsService;
            this.detailMapper      = detailMapper;
        }

        /// <summary>
        /// Creates a new rental
        /// </summary>
        /// <param name="incoming"></param>
        /// <returns></returns>
        [HttpPost, Route("kendoTask")]
        public async Task<JsonResult> Create([FromBody] NewRental incoming)
        {
            // Item, if not defined, assume this is a deposit, free rental, whatever, and add a group
            Item item = null;
            // The item is only looked up when an ItemId is sent; an empty or unknown id leaves
            // item null and sends the code down the group path.
            if (!string.IsNullOrEmpty(incoming.ItemId))
                item = await context.Item.FirstOrDefaultAsync(i => i.Id == incoming.ItemId);
            // The group is only fetched from the database when no item was found, and that lookup
            // can return null if ParentId matches no group.
            RentalGroup group = new RentalGroup();
            if( item == null)
                group = await context.RentalGroups.FirstOrDefaultAsync(g => g.Id == incoming.ParentId);

            // The rental always gets a fresh Guid id and starts as Scheduled, with delivery and
            // pickup taken from the task's start and end.
            var rental = new Rental()
            {
                Id                       = Guid.NewGuid().ToString(),
                Added                    = DateTime.Now,
                DeliveryDate             = incoming.Start,
                PickupDate               = incoming.End,
                CustomerId               = incoming.CustomerId,
                Status                   = RentalStatus.Scheduled
            };

            // Set the shipping customer for the rental
            if (!string.IsNullOrEmpty(incoming.CustomerId))
            {
                // Find last rental
                var lastRental = await rentalsRepository.Get(true).Where(r => r.CustomerId == incoming.CustomerId).OrderByDescending(r => r.PickupDate).FirstOrDefaultAsync();
                // Shipping customer precedence: the ShippingCustomerId of this customer's rental
                // with the latest PickupDate, else the customer's ShipToNameId, else null.
                var customer = await context.Customer.FirstOrDefaultAsync(c => c.Id == incoming.CustomerId);
                if (lastRental != null && !string.IsNullOrWhiteSpace(lastRental.ShippingCustomerId))
                    rental.ShippingCustomerId = lastRental.ShippingCustomerId;
                else
                    rental.ShippingCustomerId = !string.IsNullOrWhiteSpace(customer.ShipToNameId) ? customer.ShipToNameId : null;
            }

            // The rental is saved before the detail call, which receives only the rental's Id
            // rather than the entity.
            context.Add(rental);
            context.SaveChanges();
            
            // new details
            await rentalsService.AddRentalDetailByIdAsync(rental.Id, new RentalDetailDTO(){ ItemId = item?.Id, GroupId = group?.Id, Price = item?.ListPrice ?? 0});
            
            // The response is built with the framework's default JSON settings rather than
            // JsonSettings.
            return Json(rental);
        }

        /// <summary>
        /// Update the rental's dates
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        [HttpPut, Route("kendoTask")]
        public async Task<JsonResult> Update([FromBody] KendoTask task)
        {
            // When no rental matches task.RentalId, a new rental is added with a new Guid, so the
            // stored id differs from the one the caller sent.
            var rental = await context.Rentals.FirstOrDefaultAsync(r => r.Id == task.RentalId);
            if (rental != null)
            {
                rental.DeliveryDate = task.Start;
                rental.PickupDate = task.End;
                // DeliverBy is copied as sent, so a task without it overwrites any existing
                // deadline.
                rental.DeliverBy = task.DeliverBy;

                context.Rentals.Update(rental);
            }
            else
            {
                context.Add(new Rental()
                            {
                                Id = Guid.NewGuid().ToString(),
                                Added = DateTime.Now,
                                DeliveryDate = task.Start,
                                PickupDate = task.End,
                                DeliverBy = task.DeliverBy
                            });
            }

            context.SaveChanges();

            // The task is echoed back unchanged inside a one-element array, serialized with
            // JsonSettings.
            return Json(new[] { task }, JsonSettings);
        }

        /// <summary>
        /// Remove a rental
        /// </summary>
        /// <param name="task"></param>
        [HttpDelete, Route("kendoTask")]
        public async Task<IActionResult> Delete([FromBody] KendoTask task)
        {
            // Dates is included so the related date rows are loaded and tracked by the context
            // when the rental is removed.
            var rental = await context.Rentals.Include(r => r.Dates).FirstOrDefaultAsync(f => f.Id == task.RentalId);
            if (rental != null)
            {
                context.Rentals.Remove(rental);
            }
            // SaveChangesAsync runs and Ok is returned whether or not a rental was found.
            await context.SaveChangesAsync();

            return Ok();
        }


        #region Rental Controller


        /// <summary>
        /// Gets a DTO version of a Rental by ID
        /// </summary>
        /// <param name="rentalId"></param>
        /// <returns></returns>
        [Route("{rentalId}/rental")]
        public async Task<RentalDTO> GetRentalByIdAsync(string rentalId)
        {
            // A plain read has a side effect: a Scheduled rental is moved to Out, and the returned
            // DTO carries the status that SetStatusAsync reports back.
            var rental = await rentalsService.GetByIdAsync(rentalId, true);

            // set the rental to OUT
            if (rental.Status == RentalStatus.Scheduled)
            {
                rental.Status = (await rentalsService.SetStatusAsync(rental.Id, RentalStatus.Out));
            }

            return rental;
        }



        #endregion
        #region Expando Group Service
        [Route("RentalItemsGroups")]
        public async Task<ActionResult> GetGroups()
        {
            // The tree is returned flat: item nodes first, each pointing to its group through
            // ParentId, then one root node per group.
            var returnJSON = new List<TreeViewRepsonse>();

            var groups = await context.RentalGroups.ToListAsync();
            var groupIds = groups.Select(g => g.Id);

            var items = await context.Item.Where(i => !string.IsNullOrWhiteSpace(i.StockCode)).ToListAsync();
            // Each item's node status comes from the matching log in this list; with no log for
            // the item it falls back to 0.
            var logs = await logsService.GetLastLogsAsync();

            // An item appears once under each group its StockCode lists; StockCode "G1, G2, X"
            // with groups G1 and G2 yields two nodes with ids itemId+"G1" and itemId+"G2", and X
            // is dropped. The node id joins item and group ids so the same item stays unique in
            // each group.
            returnJSON.AddRange(items.SelectMany(i => i.StockCode.Split(',').Select(c => c.Trim()).Where(c => groupIds.Contains(c)).Select(c => new TreeViewRepsonse()
                                                                                                                                     {
                                                                                                                                         ParentId = c, Id = i.Id + c, ItemId = i.Id, Name = i.Description,
                                                                                                                                         Status = (int?)logs.FirstOrDefault(l => l.ItemId == i.Id)?.Status ?? 0,
                                                                                                                                         HasChildren = false
                                                                                                                                     })).ToList());

            // HasChildren repeats the same split-and-trim on StockCode, so it is true exactly when
            // at least one item node was produced for that group.
            returnJSON.AddRange(groups.Select(g => new TreeViewRepsonse()
                                                   {
                                                       Id          = g.Id,
                                                       Name        = g.Name,
                                                       HasChildren = items.Any(i => i.StockCode.Split(',').Select(c => c.Trim()).Contains(g.Id))
                                                   }));

           return Json(returnJSON, JsonSettings); 
        }
        #endregion

        /// <summary>
        /// Returns the rental groups
        /// </summary>
        /// <returns></returns>
        [Route("groups")]
        public async Task<JsonResult> SearchGroups()
        {
            // The projection runs in the query, so only Id and Name are read for each group.
            var groups = await context.RentalGroups.Select(g => new {g.Id, g.Name}).ToListAsync();

            return Json(groups);
        }

        /// <summary>
        /// Searches items by description
        /// </summary>
        /// <returns>json array of items</returns>
        [HttpGet, Route("items/search/{query?}")]
        public async Task<IEnumerable<Item>> SearchAsync(string query)
        {
            // A blank or missing query returns an empty list without touching the database.
            if (string.IsNullOrWhiteSpace(query))
            {
                return new List<Item>();
            }

            // Lower-casing both sides makes the match case-insensitive, and only items with a
            // non-empty StockCode are counted as rental items.
            var items = await context.Item.Where(i => !string.IsNullOrEmpty(i.StockCode)).Where(i => i.Description.ToLower().Contains(query.ToLower())).ToListAsync();
            return items;
        }


        /// <summary>
        /// Returns all of the available items
        /// </summary>
        /// <returns>json array of items</returns>
        [HttpGet, Route("items")]
        public async Task<IEnumerable<RentalSelectItem>> ItemsAsync()
        {
            // The same StockCode filter as the search defines which items are offered, wrapped in
            // RentalSelectItem for the picker.
            var items = await context.Item.Where(i => !string.IsNullOrEmpty(i.StockCode)).ToListAsync();
            return items.Select(i => new RentalSelectItem(i));
        }

        [HttpGet, Route("deliveryitems")]
        public async Task<IEnumerable<RentalSelectItem>> DeliveryItemsAsync()
        {
            // Delivery items are chosen by an Id starting with "DE" together with a fixed sale GL
            // account id.
            var items = await context.Item.Where(i => i.Id.StartsWith("DE") && i.SaleGlAccountId == 6700).ToListAsync();
            return items.Select(i => new RentalSelectItem(i));
        }

        /// <summary>
        /// Search customers for a match
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("customers/search")]
        public async Task<JsonResult> CustomerSearch()
        {
            // Reads the first filter value in the query string format the grid sends; when the key
            // is absent the default pair has no value, filter is null, and the first 10 customers
            // by Id are returned.
            var gridFilter = Request.Query.ToList().Where(k => k.Key == "filter[filters][0][value]").FirstOrDefault();
            var filter = gridFilter.Value.FirstOrDefault();
            // A non-empty filter is matched case-insensitively against name, street address and
            // both phones joined into one string, with no limit on results.
            var items  = string.IsNullOrEmpty(filter)
                             ? await context.Customer.OrderBy(c => c.Id).Take(10).ToListAsync()
                             : await context.Customer.Where(c =>
                                                                (c.Name + c.StreetAddress + c.HomePhone + c.OfficePhone).ToLower().Contains(filter.ToLower())
                                           )
                                           .ToListAsync();

            // Only the fields the client needs are sent, including Alert and ShipToNameId.
            return Json( items.Select(s => new {s.Id, s.Name, s.StreetAddress, s.Alert, s.ShipToNameId}) );
        }
        [HttpGet, Route("names/search")]
        public async Task<JsonResult> NameSearch()
        {
            var gridFilter = Request.Query.ToList().Where(k => k.Key == "filter[filters][0][value]").FirstOrDefault();
            var filter = gridFilter.Value.FirstOrDefault();
            // Only a null filter falls back to the first 10 names; an empty string goes to the
            // Contains branch, which matches every name.
            var items  = filter == null
                             ? await context.Name.OrderBy(n => n.Id).Take(10).ToListAsync()
                             : await context.Name.Where(c => (c.FullName + c.StreetAddress + c.Phone).ToLower().Contains(filter.ToLower()))
                                           .ToListAsync();

            return Json( items.Select(s => new {s.Id, s.FullName, s.StreetAddress}) );
        }

        /// <summary>
        /// Returns the rental's Total under the property name Price.
        /// </summary>
        [HttpGet, Route("price/{rentalId}")]
        public async Task<JsonResult> GetPrice(string rentalId)
        {
            var rental = await rentalsRepository.GetByIdAsync(rentalId);
            return Json(new {Price = rental.Total});
        }

        [HttpGet, Route("homeaddress")]
        public async Task<JsonResult> HomeAddress()
        {
            // Passes through whatever address object the rentals service returns.
            var address = await rentalsService.GetHomeAddress();
            return Json(address);
        }

        [HttpGet, Route("contracts")]
        public async Task<JsonResult> GetContracts()
        {
             // Passes through the list of rental contracts from the rentals service.
             var response = await rentalsService.RentalContractsAsync();
            return Json(response);
        }


        /// <summary>
        /// A GET request that changes data: it assigns the contract to the rental through the
        /// service and returns no body.
        /// </summary>
        [HttpGet, Route("{rentalId}/contracts/{contractId}")]
        public async Task SetContract(string rentalId, string contractId)
        {
            await rentalsService.ChangeContractAsync(rentalId, contractId);
        }

        /// <summary>
        /// Each date in the body is optional; a field left at DateTime's default (year 1) means
        /// "keep the current value".
        /// </summary>
        [HttpPost, Route("{rentalId}/setDates")]
        public async Task SetDatesAsync(string rentalId, [FromBody] DateChange change)
        {
            var rental = await rentalsRepository.GetByIdAsync(rentalId);
            if (change != null)
            {
                if( change.Delivery.Year != 1)
                    rental.DeliveryDate    = change.Delivery;
                if (change.Pickup.Year != 1)
                    rental.PickupDate      = change.Pickup;
                if (change.DeliverBy.Year != 1)
                    rental.DeliverBy       = change.DeliverBy;
                // Runs after the year check, so a DeliverBy at hour 0, whether sent or defaulted,
                // clears the deadline; 14:30 is kept, 00:00 becomes null.
                if (change.DeliverBy.Hour == 0)
                    rental.DeliverBy       = null;
            }
            // The rental is saved through the repository before the date rows are read, so the
            // rows below are built from the updated dates.
            await rentalsRepository.UpdateAsync(rental);

            // One row per type is kept; if several "Pickup" or "Delivery" rows exist, only the
            // first of each is updated.
            var entries = await context.RentalDates.Where(d => d.RecordId == rentalId).ToListAsync();

            var entry = entries.FirstOrDefault(p => p.Type == "Pickup");
            if ( entry == null )
            {
                // Start and end are both set to the pickup date, so the row marks a single point
                // in time; a null PickupDate is stored as DateTime.MinValue.
                context.Add(new RentalDate()
                            {
                                Id = Guid.NewGuid().ToString(), Added = DateTime.Now, EndDate = rental.PickupDate.GetValueOrDefault(), StartDate = rental.PickupDate.GetValueOrDefault(), Type = "Pickup",
                                RecordId = rental.Id
                            });
            }
            else
            {
                entry.EndDate = rental.PickupDate.GetValueOrDefault();
                entry.StartDate = rental.PickupDate.GetValueOrDefault();
            }

            // The same update-or-create step is repeated for the delivery date.
            entry = entries.FirstOrDefault(p => p.Type == "Delivery");
            if (entry == null)
            {
                context.Add(new RentalDate() { Id = Guid.NewGuid().ToString(), Added = DateTime.Now, EndDate = rental.DeliveryDate.GetValueOrDefault(), StartDate = rental.DeliveryDate.GetValueOrDefault(), Type = "Delivery", RecordId = rental.Id});
            }
            else
            {
                entry.EndDate = rental.DeliveryDate.GetValueOrDefault();
                entry.StartDate = rental.DeliveryDate.GetValueOrDefault();
            }

            // New and changed date rows are committed together in this single save.
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// State comes from the route as a RentalStatus value; Request, User and the optional text
        /// flag are passed on to the service with it.
        /// </summary>
        [HttpGet, Route("{rentalId}/setrentalstate/{state}")]
        public async Task SetRentalStateAsync(string rentalId, RentalStatus state, bool text = false)
        {
            await rentalsService.SetStatusAsync(rentalId, state, Request, User, text);
        }
    }
}
