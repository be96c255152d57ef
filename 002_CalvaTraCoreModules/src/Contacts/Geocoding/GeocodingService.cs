/*
 * Geocodes the street addresses of customers, names, vendors and employees into shared Location
 * rows, and keeps each row linked to its owners through one nullable key per owner type. Each of
 * the four Update…GeocodesAsync methods works the same way. It resolves its own CompanyDbContext
 * from a new DI scope and detaches the owner from its current locations. It then asks the lookup
 * service for coordinates and either reattaches a location already stored at that point or adds a
 * new one. Postal codes for new locations are resolved by UpdatePostalCodeAsync. Every path that
 * saves finishes with RemoveOrphanLocationsAsync, which deletes locations left with no owner at
 * all.
 */
using CalvaTra.API.AddressLookup;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NetTopologySuite.Geometries;
using Location = CalvaTra.DataModels.Contacts.Location;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Geocoding
{
    public partial class GeocodingService
    {
        /// <summary>
        /// The root service provider is used to open a new scope on every update call, so each call
        /// works with its own CompanyDbContext and change tracker rather than one shared across
        /// calls.
        /// </summary>
        private readonly IHost host;
        /// <summary>
        /// Turns an address into an Address result carrying latitude, longitude, street, house
        /// number, postal code and verification provider details.
        /// </summary>
        private readonly IAddressLookupService lookupService;
        private readonly ILogger<GeocodingService> logger;

        public GeocodingService(IHost host, IAddressLookupService lookupService, ILogger<GeocodingService> logger)
        {
            this.host = host;
            this.lookupService = lookupService;
            this.logger = logger;
        }

        /// <summary>
        /// A customer whose ZipCode navigation is not loaded has a null City, so it is treated as
        /// having an incomplete address and loses its location links.
        /// </summary>
        public async Task UpdateCustomerGeocodesAsync(Customer customer)
        {
            // Create scope
            var scope = host.Services.CreateScope();
            // Changes tracked here are separate from any context the caller holds, so the caller's
            // own Customer entity is not updated by this method.
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();

            // If the street, zip id, city or state is missing, no lookup is made; the customer is
            // only unlinked from its locations, and any location left without owners is deleted.
            if (string.IsNullOrEmpty(customer.StreetAddress) || string.IsNullOrEmpty(customer.ZipCodeId) ||
                string.IsNullOrEmpty(customer.ZipCode?.City) || string.IsNullOrEmpty(customer.ZipCode?.State))
            {
                (await context.Locations.Where(l => l.CustomerId == customer.Id).ToListAsync()).ForEach(l => l.CustomerId = null);
                // Saving before the orphan sweep is required because that sweep queries the
                // database, which would still show the old CustomerId if the nulling were only
                // tracked in memory.
                await context.SaveChangesAsync();
                await RemoveOrphanLocationsAsync(context);
                return;
            }

            (await context.Locations.Where(l => l.CustomerId == customer.Id).ToListAsync()).ForEach(l => l.CustomerId = null);

            // The unlinking of this customer's locations just above is tracked but not yet saved,
            // so a later early return without saving leaves the stored links unchanged.
            Address coords = null;
            try
            {
                // The query string is "street, city, state zip", and the same parts are also
                // passed as a structured address.
                coords = await lookupService.GetLocationAsync($"{customer.StreetAddress}, {customer.ZipCode.City}, {customer.ZipCode.State} {customer.ZipCode.Id}", new DataModels.Addresses.Address
                {
                    Line1 = customer.StreetAddress,
                    ZipCode = new DataModels.Contacts.ZipCode
                    {
                        City = customer.ZipCode.City,
                        State = customer.ZipCode.State,
                        Id = customer.ZipCode.Id
                    }
                });

            }
            catch (Exception e)
            {
                // A lookup failure is logged and the method returns without saving, so the
                // customer keeps its previous locations in the database.
                logger.Log(LogLevel.Error, "{Error}", e);
                return;
            }

            // With no match, the unlinking is saved so the customer ends with no location, and any
            // location it alone owned is then removed.
            if (coords == null)
            {
                await context.SaveChangesAsync();
                await RemoveOrphanLocationsAsync(context);
                return;
            }

            // The point is built with X = latitude and Y = longitude, and a missing value falls
            // back to 0. For example, lat 41.5 and lon -87.2 become Point(41.5, -87.2), which must
            // equal a stored point exactly to match.
            var exising = await context.Locations.FirstOrDefaultAsync(l => l.Coordinates.EqualsTopologically(new Point(new Coordinate(coords != null && coords.Latitude != null ? coords.Latitude.Value : 0, coords != null &&
                coords.Longitude != null ? coords.Longitude.Value : 0))));
            // A stored location is reused only if no customer owns it or this customer does. A
            // location owned only by a vendor, name or employee has a null CustomerId, so it is
            // shared. A point owned by another customer causes a second location at the same
            // coordinates.
            if (exising != null && (exising.CustomerId == customer.Id || exising.CustomerId == null))
            {
                exising.CustomerId = customer.Id;
                // Each successful lookup adds one more verification record to the reused location.
                exising.Verifications.Add(new Verification { Date = DateTime.Now, Provider = coords.VerificationProvider.ToString(), VerificationId = coords.VerificationId });
            }
            else
            {
                // Coordinates stay null unless both latitude and longitude are present, whereas
                // the match above substituted 0 for a missing value.
                var location = new Location
                {
                    Id = Guid.NewGuid().ToString(),
                    Added = DateTime.Now,
                    CustomerId = customer.Id,
                    Coordinates = coords != null && coords.Latitude != null && coords.Longitude != null ? new Point(coords.Latitude.Value, coords.Longitude.Value, 0) : null,
                    Street = coords?.Street,
                    HouseNumber = coords?.HouseNumber,
                    PostalCodeId = await UpdatePostalCodeAsync(context, coords),
                    Updated = DateTime.Now,
                    Verifications = new List<Verification>
                    {
                        new Verification
                        {
                            Date = DateTime.Now,
                            VerificationId = coords.VerificationId,
                            Provider = coords.VerificationProvider.ToString()
                        }
                    }
                };

                // This only tracks the new row; the insert happens at the save below. Note that
                // UpdatePostalCodeAsync has already saved this context, which flushed the
                // unlinking made earlier.
                await context.AddAsync(location);
            }

            await context.SaveChangesAsync();

            // Runs after the save, so a location whose only owner was this customer, and which was
            // not reused, is deleted.
            await RemoveOrphanLocationsAsync(context);
        }

        /// <summary>
        /// Same flow as the customer update, except that there is no try/catch, so a lookup
        /// exception propagates, and no verifications are written on the location.
        /// </summary>
        public async Task UpdateNameGeocodesAsync(Name name)
        {
            // Create scope
            var scope = host.Services.CreateScope();
            // A separate scope and context are used here as well, so this method shares no tracked
            // entities with the other update methods.
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();

            // An incomplete address clears every link from this name to a location and then sweeps
            // orphans, without calling the lookup service.
            if (string.IsNullOrEmpty(name.StreetAddress) || string.IsNullOrEmpty(name.ZipCodeId) ||
                string.IsNullOrEmpty(name.ZipCode?.City) || string.IsNullOrEmpty(name.ZipCode?.State))
            {
                (await context.Locations.Where(l => l.NameId == name.Id).ToListAsync()).ForEach(l => l.NameId = null);
                await context.SaveChangesAsync();
                await RemoveOrphanLocationsAsync(context);
                return;
            }

            (await context.Locations.Where(l => l.NameId == name.Id).ToListAsync()).ForEach(l => l.NameId = null);

            // The query string has no comma between city and state. If this call throws, the
            // tracked unlinking is never saved.
            var coords = await lookupService.GetLocationAsync($"{name.StreetAddress}, {name.ZipCode.City} {name.ZipCode.State} {name.ZipCode.Id}", new DataModels.Addresses.Address
            {
                Line1 = name.StreetAddress,
                ZipCode = new DataModels.Contacts.ZipCode
                {
                    City = name.ZipCode.City,
                    State = name.ZipCode.State,
                    Id = name.ZipCode.Id
                }
            });

            // With no result, the name is left unlinked, and locations it alone owned are removed.
            if (coords == null)
            {
                await context.SaveChangesAsync();
                await RemoveOrphanLocationsAsync(context);
                return;
            }

            var exising = await context.Locations.FirstOrDefaultAsync(l => l.Coordinates.EqualsTopologically(new Point(new Coordinate(coords != null && coords.Latitude != null ? coords.Latitude.Value : 0, coords != null &&
                coords.Longitude != null ? coords.Longitude.Value : 0))));
            // Reuse follows the same ownership rule as for customers, but on NameId: a location
            // already owned by a different name is not taken over.
            if (exising != null && (exising.NameId == name.Id || exising.NameId == null))
            {
                exising.NameId = name.Id;
            }
            else
            {
                // The location is created without a Verifications list, unlike the customer case.
                var location = new Location
                {
                    Id = Guid.NewGuid().ToString(),
                    Added = DateTime.Now,
                    NameId = name.Id,
                    Coordinates = coords != null && coords.Latitude != null && coords.Longitude != null ? new Point(coords.Latitude.Value, coords.Longitude.Value, 0) : null,
                    Street = coords?.Street,
                    HouseNumber = coords?.HouseNumber,
                    Updated = DateTime.Now,
                    PostalCodeId = await UpdatePostalCodeAsync(context, coords)
                };

                await context.AddAsync(location);
            }

            // This save persists the unlinking, the relink or new row, and anything still pending
            // from UpdatePostalCodeAsync.
            await context.SaveChangesAsync();

            await RemoveOrphanLocationsAsync(context);
        }

        /// <summary>
        /// Vendor variant of the same flow, keyed on VendorId, with lookup exceptions propagating
        /// and no location verifications.
        /// </summary>
        public async Task UpdateVendorGeocodesAsync(Vendor vendor)
        {
            // Create scope
            var scope = host.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();

            // Missing address parts only detach the vendor and purge orphans.
            if (string.IsNullOrEmpty(vendor.StreetAddress) || string.IsNullOrEmpty(vendor.ZipCodeId) ||
                string.IsNullOrEmpty(vendor.ZipCode?.City) || string.IsNullOrEmpty(vendor.ZipCode?.State))
            {
                (await context.Locations.Where(l => l.VendorId == vendor.Id).ToListAsync()).ForEach(l => l.VendorId = null);
                await context.SaveChangesAsync();
                await RemoveOrphanLocationsAsync(context);
                return;
            }

            (await context.Locations.Where(l => l.VendorId == vendor.Id).ToListAsync()).ForEach(l => l.VendorId = null);

            // The query string has the same format as for names: no comma between city and state.
            var coords = await lookupService.GetLocationAsync($"{vendor.StreetAddress}, {vendor.ZipCode.City} {vendor.ZipCode.State} {vendor.ZipCode.Id}", new DataModels.Addresses.Address
            {
                Line1 = vendor.StreetAddress,
                ZipCode = new DataModels.Contacts.ZipCode
                {
                    City = vendor.ZipCode.City,
                    State = vendor.ZipCode.State,
                    Id = vendor.ZipCode.Id
                }
            });

            if (coords == null)
            {
                await context.SaveChangesAsync();
                await RemoveOrphanLocationsAsync(context);
                return;
            }

            var exising = await context.Locations.FirstOrDefaultAsync(l => l.Coordinates.EqualsTopologically(new Point(new Coordinate(coords != null && coords.Latitude != null ? coords.Latitude.Value : 0, coords != null &&
                coords.Longitude != null ? coords.Longitude.Value : 0))));
            // Only a location that is unowned by vendors, or owned by this vendor, is reused.
            if (exising != null && (exising.VendorId == vendor.Id || exising.VendorId == null))
            {
                exising.VendorId = vendor.Id;
            }
            else
            {
                var location = new Location
                {
                    Id = Guid.NewGuid().ToString(),
                    Added = DateTime.Now,
                    VendorId = vendor.Id,
                    Coordinates = coords != null && coords.Latitude != null && coords.Longitude != null ? new Point(coords.Latitude.Value, coords.Longitude.Value, 0) : null,
                    Street = coords?.Street,
                    HouseNumber = coords?.HouseNumber,
                    Updated = DateTime.Now,
                    PostalCodeId = await UpdatePostalCodeAsync(context, coords)
                };

                await context.AddAsync(location);
            }

            // Persists the vendor's relinking or the new location before the orphan sweep.
            await context.SaveChangesAsync();

            await RemoveOrphanLocationsAsync(context);
        }

        /// <summary>
        /// Employee variant of the same flow, keyed on EmployeeId, with lookup exceptions
        /// propagating and no location verifications.
        /// </summary>
        public async Task UpdateEmployeeGeocodesAsync(Employee employee)
        {
            // Create scope
            var scope = host.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();

            // Missing address parts only detach the employee and purge orphans.
            if (string.IsNullOrEmpty(employee.StreetAddress) || string.IsNullOrEmpty(employee.ZipCodeId) ||
                string.IsNullOrEmpty(employee.ZipCode?.City) || string.IsNullOrEmpty(employee.ZipCode?.State))
            {
                (await context.Locations.Where(l => l.EmployeeId == employee.Id).ToListAsync()).ForEach(l => l.EmployeeId = null);
                await context.SaveChangesAsync();
                await RemoveOrphanLocationsAsync(context);
                return;
            }

            (await context.Locations.Where(l => l.EmployeeId == employee.Id).ToListAsync()).ForEach(l => l.EmployeeId = null);

            var coords = await lookupService.GetLocationAsync($"{employee.StreetAddress}, {employee.ZipCode.City} {employee.ZipCode.State} {employee.ZipCode.Id}", new DataModels.Addresses.Address
            {
                Line1 = employee.StreetAddress,
                ZipCode = new DataModels.Contacts.ZipCode
                {
                    City = employee.ZipCode.City,
                    State = employee.ZipCode.State,
                    Id = employee.ZipCode.Id
                }
            });

            if (coords == null)
            {
                await context.SaveChangesAsync();
                await RemoveOrphanLocationsAsync(context);
                return;
            }

            var exising = await context.Locations.FirstOrDefaultAsync(l => l.Coordinates.EqualsTopologically(new Point(new Coordinate(coords != null && coords.Latitude != null ? coords.Latitude.Value : 0, coords != null &&
                coords.Longitude != null ? coords.Longitude.Value : 0))));
            // Only a location that is unowned by employees, or owned by this employee, is reused.
            if (exising != null && (exising.EmployeeId == employee.Id || exising.EmployeeId == null))
            {
                exising.EmployeeId = employee.Id;
            }
            else
            {
                var location = new Location
                {
                    Id = Guid.NewGuid().ToString(),
                    Added = DateTime.Now,
                    EmployeeId = employee.Id,
                    Coordinates = coords != null && coords.Latitude != null && coords.Longitude != null ? new Point(coords.Latitude.Value, coords.Longitude.Value, 0) : null,
                    Street = coords?.Street,
                    HouseNumber = coords?.HouseNumber,
                    Updated = DateTime.Now,
                    PostalCodeId = await UpdatePostalCodeAsync(context, coords)
                };

                await context.AddAsync(location);
            }

            // Persists the employee's relinking or the new location before the orphan sweep.
            await context.SaveChangesAsync();

            await RemoveOrphanLocationsAsync(context);
        }


        /// <summary>
        /// Finds a postal code by state, code and city, ignoring area and country, or creates one,
        /// and returns its Id. The code requires address.PostalCode to be set. It saves the shared
        /// context, so it also commits any other changes the caller has pending.
        /// </summary>
        public async Task<int> UpdatePostalCodeAsync(CompanyDbContext context, Address address)
        {
            var existing =
                await context.PostalCodes.Where(c => c.State == address.PostalCode.State)
                    .Where(c => c.Code == address.PostalCode.Code).Where(c => c.City == address.PostalCode.City)
                    .FirstOrDefaultAsync();
            if (existing != null)
            {
                // An existing postal code is given a new verification only when the provider is
                // not None; a new one always gets one.
                if (address.VerificationProvider != AddressLookupOptions.None)
                {
                    existing.Verifications.Add(new Verification
                    {
                        Date = DateTime.Now,
                        Provider = address.VerificationProvider.ToString(),
                        VerificationId = address.VerificationId
                    });
                    await context.SaveChangesAsync();
                }

                // A match returns at once; if the provider is None, nothing is saved here.
                return existing.Id;
            }

            // AddAsync returns the entity entry, which is kept so the Id can be read back after
            // saving.
            var postalCode = await context.PostalCodes.AddAsync(new DataModels.Contacts.PostalCode
            {
                Added = DateTime.Now,
                Area = address.PostalCode.Area,
                City = address.PostalCode.City,
                Country = address.PostalCode.Country,
                Code = address.PostalCode.Code,
                State = address.PostalCode.State,
                Updated = DateTime.Now,
                Verifications = new List<Verification>
                {
                    new Verification
                    {
                        Date = DateTime.Now,
                        VerificationId = address.VerificationId,
                        Provider = address.VerificationProvider.ToString()
                    }
                }
            });

            await context.SaveChangesAsync();

            // The Id is read after SaveChangesAsync, so a key generated on save has been assigned
            // by then.
            return postalCode.Entity.Id;
        }

        /// <summary>
        /// Deletes every location whose four owner keys are all null, whichever owner caused it.
        /// </summary>
        private async Task RemoveOrphanLocationsAsync(CompanyDbContext context)
        {
            // Runs as a database query, so it matches only rows already saved as ownerless; this
            // is why callers save before calling it.
            var orphans = context.Locations.Where(l =>
                l.CustomerId == null && l.EmployeeId == null && l.NameId == null && l.VendorId == null);
            context.Locations.RemoveRange(orphans);
            // Commits the deletions, and any other changes still pending in the context.
            await context.SaveChangesAsync();
        }
    }
}
