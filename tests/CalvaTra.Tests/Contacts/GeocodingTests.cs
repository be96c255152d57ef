/*
 * Tests geocoding of contacts. The first test runs with the google address lookup enabled: it
 * stores a customer, name, vendor and employee at one address, geocodes each through its own
 * mutation, and then reads their locations from the company database. The second test stores one
 * employee and runs the bulk employee geocode mutation. The server and the integration handle are
 * both disposed when the test ends.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Integrations.AddressLookup.Google;
using CalvaTra.Tests.Integrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using StandIns;

namespace CalvaTra.Tests.Contacts;

/// <summary>
/// Geocoding of contacts through the address lookup the company has enabled, here Google served by
/// its stand-in.
/// </summary>
[Collection("app")]
public class GeocodingTests(AppFixture app)
{
    [Fact]
    public async Task EachContactIsGeocodedByTheEnabledLookup()
    {
        var (token, company) = await app.AdminAsync();
        var (_, server) = await app.StartStandInAsync(new GoogleGeocodingStandIn().Map, "maps.googleapis.com");
        await using var _ = server;
        await using var __ = await app.EnableIntegrationAsync(company, "address_lookup", "google", new GoogleAddressLookupConfig { ApiKey = "key" });
        var id = ContactsData.NewId("G");
        // Random.Next excludes its upper bound, so the house number runs from 100 to 9998.
        var street = $"{Random.Shared.Next(100, 9999)} Capitol Ave";
        // One id serves as the zip code and as all four contacts, which sit in separate tables.
        await app.AddAsync(company, new ZipCode { Id = id, City = "Springfield", State = "IL" },
            new Customer { Id = id, Name = "Geo Customer", StreetAddress = street, ZipCodeId = id },
            new Name { Id = id, FullName = "Geo Name", StreetAddress = street, ZipCodeId = id },
            new Vendor { Id = id, Name = "Geo Vendor", StreetAddress = street, ZipCodeId = id },
            new Employee { Id = id, Name = "Geo Employee", StreetAddress = street, ZipCodeId = id });

        // The four geocode mutations run in one request.
        var data = (await app.GraphQLAsync("""
            mutation($id: String!) {
              customerGeocode(customerId: $id) { name } nameGeocode(nameId: $id) { fullName }
              vendorGeocode(vendorId: $id) { name } employeeGeocode(employeeId: $id) { name }
            }
            """, new { id }, token, company)).Data();

        Assert.Equal("Geo Customer", data.GetProperty("customerGeocode").GetProperty("name").GetString());
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        var locations = await context.Locations.Include(l => l.PostalCode)
            .Where(l => l.CustomerId == id || l.NameId == id || l.VendorId == id || l.EmployeeId == id).ToListAsync();
        // Each predicate picks one owner. Single requires exactly one location per owner, and X
        // must lie from 25 to 49 inclusive.
        Assert.All(new Func<DataModels.Contacts.Location, bool>[] { l => l.CustomerId == id, l => l.NameId == id, l => l.VendorId == id, l => l.EmployeeId == id },
            owner => Assert.InRange(locations.Single(owner).Coordinates.X, 25, 49));
        var customerLocation = locations.Single(l => l.CustomerId == id);
        Assert.Equal("Springfield", customerLocation.PostalCode.City);
        // The customer's location carries exactly one verification, from the Google provider.
        Assert.Equal("Google", Assert.Single(customerLocation.Verifications).Provider);
    }

    [Fact]
    public async Task BulkGeocodeGivesEachEmployeeWithAnAddressALocation()
    {
        var (token, company) = await app.AdminAsync();
        var id = ContactsData.NewId("B");
        await app.AddAsync(company, new ZipCode { Id = id, City = "Dayton", State = "OH" },
            new Employee { Id = id, Name = "Bulk Employee", StreetAddress = "5 Oak St", ZipCodeId = id });

        // The bulk mutation takes no arguments and returns a boolean.
        var data = (await app.GraphQLAsync("mutation { employeesBulkGeocode }", null, token, company)).Data();

        Assert.True(data.GetProperty("employeesBulkGeocode").GetBoolean());
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        // The employee's "5 Oak St" yields one location whose street is "Oak St".
        Assert.Equal("Oak St", (await context.Locations.SingleAsync(l => l.EmployeeId == id)).Street);
    }
}
