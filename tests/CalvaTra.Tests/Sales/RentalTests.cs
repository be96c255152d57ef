/*
 * Writes a rental directly to the company database with its linked records, then checks that the
 * rentals GraphQL list resolves those links. The links are a customer, a Name row as shipping
 * customer, one detail line and one date row. The test finds its own rental by id and compares the
 * customer name, the shipping name, the detail's item and the date type.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;

namespace CalvaTra.Tests.Sales;

[Collection("app")]
public class RentalTests(AppFixture app)
{
    [Fact]
    public async Task RentalsAreReadWithTheirCustomerLinesAndDates()
    {
        // Four fresh 12-character ids for the rental and the records it points to.
        var (rental, customer, name, item) = (SalesTestData.NewId(), SalesTestData.NewId(), SalesTestData.NewId(), SalesTestData.NewId());
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            db.Customer.Add(new Customer { Id = customer, Name = "Renter" });
            db.Name.Add(new Name { Id = name, FullName = "Site office" });
            db.Item.Add(new Item { Id = item, Description = "Excavator" });
            // ShippingCustomerId points at a Name row rather than a Customer, which is why the
            // query reads fullName from shippingCustomer.
            db.Rentals.Add(new Rental
            {
                Id = rental, Number = SalesTestData.NewNumber(), CustomerId = customer, ShippingCustomerId = name,
                Details = new List<RentalDetail> { new() { Id = SalesTestData.NewId(), ItemId = item, Quantity = 1, Price = 250, ListPrice = 250, ExtendedPrice = 250 } },
                Dates = new List<RentalDate> { new() { Id = SalesTestData.NewId(), Type = "Delivery", StartDate = DateTime.Today, EndDate = DateTime.Today } }
            });
            await db.SaveChangesAsync();
        }
        var (token, company) = await SalesTestData.AdminAsync(app);

        var result = await app.GraphQLAsync("{ canViewRentals rentals { id customer { name } shippingCustomer { fullName } details { itemId price } dates { type } } }", null, token, company);

        // The list also holds rentals from other tests, so this rental is picked out by its id.
        var read = SalesTestData.Data(result).GetProperty("rentals").EnumerateArray().Single(r => r.GetProperty("id").GetString() == rental);
        Assert.Equal("Renter", read.GetProperty("customer").GetProperty("name").GetString());
        Assert.Equal("Site office", read.GetProperty("shippingCustomer").GetProperty("fullName").GetString());
        Assert.Equal(item, read.GetProperty("details")[0].GetProperty("itemId").GetString());
        Assert.Equal("Delivery", read.GetProperty("dates")[0].GetProperty("type").GetString());
    }
}
