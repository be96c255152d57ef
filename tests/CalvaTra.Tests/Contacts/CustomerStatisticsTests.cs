/*
 * Checks the customer statistics queries of the GraphQL API against records written straight into
 * the test company's database. The records are a customer type of 200 customers, a one-customer
 * retail type, a walk-in customer without a type, and their invoices, work orders and locations.
 * Counts over the whole company are checked as lower bounds, while figures for this test's own
 * customers are found by id and checked exactly.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.WorkOrders;
using NetTopologySuite.Geometries;
using Location = CalvaTra.DataModels.Contacts.Location;

namespace CalvaTra.Tests.Contacts;

[Collection("app")]
public class CustomerStatisticsTests(AppFixture app)
{
    [Fact]
    public async Task CustomerStatisticsCountAndSumTheCustomersDocuments()
    {
        var (token, company) = await app.AdminAsync();
        var id = ContactsData.NewId("C");
        // Invoice and work order ids start at a random number no greater than half the long range,
        // so number + 1 cannot overflow.
        var number = Random.Shared.NextInt64(1_000_000, long.MaxValue / 2);
        var today = DateTime.Today;
        var postal = new PostalCode { Code = id, City = "Troy", State = "NY" };
        var bulk = ContactsData.NewId("B");
        var walkIn = ContactsData.NewId("W");
        // The 200 bulk customers bring the total to at least 202, so a tenth of it exceeds 20. The
        // single retail customer and the walk-in customer therefore each fall below that tenth.
        await app.AddAsync(company, new object[] { new CustomerType { Id = bulk, Description = "Bulk" } }
            .Concat(Enumerable.Range(0, 200).Select(i => new Customer { Id = ContactsData.NewId("B"), Name = bulk, CustomerTypeId = bulk })).ToArray());
        // The customer id carries two invoices (120 + 80 = 200) and one work order of 45, and the
        // walk-in customer carries a work order of 30.
        await app.AddAsync(company, new CustomerType { Id = id, Description = $"Retail {id}" }, postal,
            new Customer { Id = id, Name = id, CustomerTypeId = id }, new Customer { Id = walkIn, Name = walkIn },
            new Invoice { Id = number, CustomerId = id, Date = today, TotalInvoice = 120 },
            new Invoice { Id = number + 1, CustomerId = id, Date = today, TotalInvoice = 80 },
            new WorkOrder { Id = number, CustomerId = id, Date = today, TotalInvoice = 45 },
            new WorkOrder { Id = number + 1, CustomerId = walkIn, Date = today, TotalInvoice = 30 });
        // Locations are written after the customers and postal code they point to are saved; only
        // the id customer gets a point, with X at 42.7.
        await app.AddAsync(company, new Location { Id = id, CustomerId = id, PostalCodeId = postal.Id, Coordinates = new Point(42.7, -73.7) },
            new Location { Id = walkIn, CustomerId = walkIn, PostalCodeId = postal.Id });

        // The range runs from yesterday to today, so the records dated today fall inside both
        // invoice statistics.
        var data = (await app.GraphQLAsync("""
            query($id: String!, $from: DateTime!, $to: DateTime!) {
              customerCount
              customerTypeCounts { id label value }
              named: customerTypeCounts(includeBlank: false) { id label value }
              customerRegionCounts(region: STATE) { id value }
              customerRepeatNewCounts { id value }
              customerSalesByMonth(customerId: $id) { id value }
              customerOrdersByMonth(customerId: $id) { id value }
              customerInvoiceStatistics(startDate: $from, endDate: $to, type: INVOICE) { customerName total invoices coordinateX coordinateY }
              workOrders: customerInvoiceStatistics(startDate: $from, endDate: $to, type: WORK_ORDER) { customerName total coordinateX }
            }
            """, new { id, from = today.AddDays(-1), to = today }, token, company)).Data();

        Assert.True(data.GetProperty("customerCount").GetInt64() >= 1);
        // The one customer of its type is below a tenth of all and folds into the trailing entry.
        var other = data.GetProperty("customerTypeCounts").EnumerateArray().Last();
        Assert.Contains($"Retail {id}", other.GetProperty("label").GetString().Split(", "));
        Assert.Contains(id, other.GetProperty("id").GetString().Split(", "));
        // Customers without a type are below a tenth too: they add to the trailing entry's value, not to its label or id.
        var named = data.GetProperty("named").EnumerateArray().ToList();
        // Customers without a type make up the difference between all customers and those of named
        // types, so the walk-in customer is counted here.
        var blank = data.GetProperty("customerCount").GetInt64() - named.Sum(c => c.GetProperty("value").GetInt64());
        Assert.True(blank >= 1);
        Assert.Equal(named.Last().GetProperty("label").GetString(), other.GetProperty("label").GetString());
        Assert.Equal(named.Last().GetProperty("id").GetString(), other.GetProperty("id").GetString());
        Assert.Equal(named.Last().GetProperty("value").GetInt64() + blank, other.GetProperty("value").GetInt64());
        // The sales series for the customer takes the work order's 45, not the invoices' 200.
        Assert.Equal(45, Assert.Single(data.GetProperty("customerSalesByMonth").EnumerateArray()).GetProperty("value").GetInt64());
        var orders = Assert.Single(data.GetProperty("customerOrdersByMonth").EnumerateArray());
        Assert.Equal($"{today:yyyy-MM}", orders.GetProperty("id").GetString());
        // The value 200 matches the two invoices' 120 + 80 in the current month.
        Assert.Equal(200, orders.GetProperty("value").GetInt64());
        var invoices = Assert.Single(data.GetProperty("customerInvoiceStatistics").EnumerateArray(), s => s.GetProperty("customerName").GetString() == id);
        Assert.Equal(2, invoices.GetProperty("invoices").GetInt32());
        Assert.Equal(200, invoices.GetProperty("total").GetInt32());
        // coordinateX is the X of Point(42.7, -73.7), its first argument.
        Assert.Equal(42.7, invoices.GetProperty("coordinateX").GetDouble());
        // A customer whose location has no point is placed at 0.
        var walkInOrders = Assert.Single(data.GetProperty("workOrders").EnumerateArray(), s => s.GetProperty("customerName").GetString() == walkIn);
        Assert.Equal((30, 0D), (walkInOrders.GetProperty("total").GetInt32(), walkInOrders.GetProperty("coordinateX").GetDouble()));
        // A customer without a setup date counts as a repeat customer in each month it is invoiced.
        Assert.True(Assert.Single(data.GetProperty("customerRepeatNewCounts").EnumerateArray(), c => c.GetProperty("id").GetString() == $"{today:yyyy-MM}-01").GetProperty("value").GetInt64() >= 1);
    }
}
