/*
 * Tests reading employees, vendors, names with their locations, and zip codes through the GraphQL
 * read fields. Each test stores its rows directly in its company with app.AddAsync and then runs
 * one query. The query reads single records with their linked rows, plus a first page of 200 nodes
 * and a count. Each count is compared with that page, so the page is taken as the whole list.
 */
using System.Text.Json;
using CalvaTra.DataModels.Contacts;
using Location = CalvaTra.DataModels.Contacts.Location;

namespace CalvaTra.Tests.Contacts;

/// <summary>
/// Employees, vendors, names with their locations, and zip codes, as the read fields show them.
/// </summary>
[Collection("app")]
public class DirectoryTests(AppFixture app)
{
    [Fact]
    public async Task EmployeeIsReadWithZipCodePostingAndLocation()
    {
        var (token, company) = await app.AdminAsync();
        // The main employee uses this id. A second one, with id plus "T", is stored with a
        // termination date.
        var id = ContactsData.NewId("E");
        var zip = ContactsData.NewId("Z");
        // The postal code's Code equals the zip code's id. Its generated Id is used for the
        // location after this call has stored it.
        var postal = new PostalCode { Code = zip, City = "Salem", State = "OR" };
        await app.AddAsync(company, new ZipCode { Id = zip, City = "Salem", State = "OR" }, postal,
            new Employee { Id = id, Name = "Pat Doe", ZipCodeId = zip }, new EmployeePosted { Id = id },
            new Employee { Id = id + "T", Name = "Gone", TerminationDate = DateTime.Now });
        // The location is added in a second call because it needs postal.Id, which is known only
        // after the first call has stored the postal code.
        await app.AddAsync(company, new Location { Id = id, EmployeeId = id, PostalCodeId = postal.Id, Street = "State St" });

        var data = (await app.GraphQLAsync("""
            query($id: String!) {
              canViewEmployees
              employee(id: $id) { name zipCode { city } employeePosted { id } locations { street employee { id } } }
              employees(first: 200) { nodes { terminationDate } }
              employeeCount
            }
            """, new { id }, token, company)).Data();

        var employee = data.GetProperty("employee");
        Assert.Equal("Salem", employee.GetProperty("zipCode").GetProperty("city").GetString());
        Assert.Equal(id, employee.GetProperty("employeePosted").GetProperty("id").GetString());
        // The location is read back with its employee resolved to the same id.
        Assert.Equal("State St", employee.GetProperty("locations")[0].GetProperty("street").GetString());
        Assert.Equal(id, employee.GetProperty("locations")[0].GetProperty("employee").GetProperty("id").GetString());
        // Only employees without a termination date count.
        var active = data.GetProperty("employees").GetProperty("nodes").EnumerateArray().Count(e => e.GetProperty("terminationDate").ValueKind == JsonValueKind.Null);
        // Compares employeeCount with the nodes in the 200-row page whose terminationDate is null.
        // That excludes the "T" employee added above.
        Assert.Equal(active, data.GetProperty("employeeCount").GetInt64());
    }

    [Fact]
    public async Task VendorIsReadWithOrderFromVendorAndRemitToName()
    {
        var (token, company) = await app.AdminAsync();
        var id = ContactsData.NewId("V");
        var zip = ContactsData.NewId("Z");
        var postal = new PostalCode { Code = zip, City = "Reno", State = "NV" };
        // The remit-to name (id plus "N") and the parent vendor (id plus "O") come before the
        // vendor that refers to them.
        await app.AddAsync(company, new ZipCode { Id = zip, City = "Reno", State = "NV" }, postal,
            new Name { Id = id + "N", FullName = "Remit Office", ZipCodeId = zip }, new NamePosted { Id = id + "N" },
            new Vendor { Id = id + "O", Name = "Parent Mill" },
            new Vendor { Id = id, Name = "Lumber Co", ZipCodeId = zip, OrderFromVendorId = id + "O", RemitToNameId = id + "N" },
            new VendorPosted { Id = id });
        // One location is tied to both the vendor and the remit-to name. It should appear under
        // each of them, and resolve back to both.
        await app.AddAsync(company, new Location { Id = id, VendorId = id, NameId = id + "N", PostalCodeId = postal.Id });

        var data = (await app.GraphQLAsync("""
            query($id: String!) {
              canViewVendors
              vendor(id: $id) {
                zipCode { state } orderFromVendor { name } vendorPosted { id } locations { id }
                remitToName { fullName zipCode { city } namePosted { id } locations { vendor { name } name { fullName } } }
              }
              vendors(first: 200) { nodes { id } }
              vendorCount
            }
            """, new { id }, token, company)).Data();

        var vendor = data.GetProperty("vendor");
        Assert.Equal("NV", vendor.GetProperty("zipCode").GetProperty("state").GetString());
        Assert.Equal("Parent Mill", vendor.GetProperty("orderFromVendor").GetProperty("name").GetString());
        Assert.Equal(id, vendor.GetProperty("vendorPosted").GetProperty("id").GetString());
        Assert.Equal(id, Assert.Single(vendor.GetProperty("locations").EnumerateArray()).GetProperty("id").GetString());
        var name = vendor.GetProperty("remitToName");
        Assert.Equal("Reno", name.GetProperty("zipCode").GetProperty("city").GetString());
        Assert.Equal(id + "N", name.GetProperty("namePosted").GetProperty("id").GetString());
        Assert.Equal("Lumber Co", name.GetProperty("locations")[0].GetProperty("vendor").GetProperty("name").GetString());
        Assert.Equal("Remit Office", name.GetProperty("locations")[0].GetProperty("name").GetProperty("fullName").GetString());
        // vendorCount is compared with the length of the 200-row page, with no filter.
        Assert.Equal(data.GetProperty("vendors").GetProperty("nodes").GetArrayLength(), data.GetProperty("vendorCount").GetInt64());
    }

    [Fact]
    public async Task ZipCodesAreListedCountedAndSearched()
    {
        var (token, company) = await app.AdminAsync();
        var zip = ContactsData.NewId("Z");
        await app.AddAsync(company, new ZipCode { Id = zip, City = "Boise", State = "ID" });
        // The zip code is indexed so that zipCodeSearch can find it.
        await app.IndexAsync(company, "zip_code", zip);

        var data = (await app.GraphQLAsync("""
            query($city: String!) {
              canViewZipCodes
              zipCodes(first: 200) { nodes { id } }
              zipCodeSearch(searchBy: $city) { nodes { id city } }
              zipCodeCount
            }
            """, new { city = "boise" }, token, company)).Data();

        Assert.Contains(data.GetProperty("zipCodes").GetProperty("nodes").EnumerateArray(), z => z.GetProperty("id").GetString() == zip);
        Assert.Contains(data.GetProperty("zipCodeSearch").GetProperty("nodes").EnumerateArray(), z => z.GetProperty("id").GetString() == zip);
        // zipCodeCount must equal the number of nodes in the first page of 200.
        Assert.Equal(data.GetProperty("zipCodes").GetProperty("nodes").GetArrayLength(), data.GetProperty("zipCodeCount").GetInt64());
    }
}
