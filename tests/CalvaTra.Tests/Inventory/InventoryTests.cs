/*
 * Runs the item-scan, serial-number and barcode services as the program registers them, in scopes
 * configured for the test company, against rows the tests insert directly. ItemAsync adds items
 * with a random id and a UPC list, and CompanyScopeAsync sets a scope's session before any service
 * is resolved from it. ItemScanRecorder is registered with the program's event handlers and keeps
 * every ItemScanUpdatedEvent in a static bag, which the first test searches for its own scan.
 */
using System.Collections.Concurrent;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Barcodes.Services;
using CalvaTra.Core.Modules.Inventory.ItemScans.Events;
using CalvaTra.Core.Modules.Inventory.ItemScans.Services;
using CalvaTra.Core.Modules.Inventory.SerialNumbers.Services;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Items;
using libc.eventbus.Types;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Inventory;

/// <summary>
/// Nothing in the start calls the inventory services yet, so they are run on the program's
/// services with the session set to the test company.
/// </summary>
[Collection("app")]
public class InventoryTests(AppFixture app)
{
    /// <summary>
    /// Opens the context by company id rather than through a session, so it needs no configured
    /// scope. The UPC column holds JSON array text, so a upc of 012 is stored as ["012"]; the id is
    /// IT followed by a random int in hex.
    /// </summary>
    private async Task<string> ItemAsync(string company, string upc)
    {
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        var item = new Item { Id = $"IT{Random.Shared.Next():X}", UPC = $"[\"{upc}\"]" };
        context.Item.Add(item);
        await context.SaveChangesAsync();
        return item.Id;
    }

    /// <summary>
    /// Configure must run before anything is resolved from the scope, so services that read the
    /// session see the test company. The caller owns and disposes the returned scope.
    /// </summary>
    private async Task<IServiceScope> CompanyScopeAsync()
    {
        var scope = app.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(await app.CompanyIdAsync());
        return scope;
    }

    [Fact]
    public async Task ASavedItemScanIsAnnouncedWithItsCompany()
    {
        var item = await ItemAsync(await app.CompanyIdAsync(), "");
        using var scope = await CompanyScopeAsync();
        var service = scope.ServiceProvider.GetRequiredService<IItemScansService>();

        // New prepares the record, and ValidateAndSave validates and stores it; the assert message
        // below lists the validation messages when the save fails.
        var saved = await service.ValidateAndSave(await service.New(new ItemScan { ItemId = item, Quantity = 2, TransactionType = TransactionTypes.PurchaseOrder, TransactionId = 1 }));

        Assert.True(saved.IsValid, string.Join(", ", saved.Validation.GetFlattenedResults().Select(n => n.Message)));
        Assert.NotEqual(0, saved.Data.Id);
        // The bag is static and shared by every test in the run, so the event is matched by this
        // scan's saved id and by the company in this scope's session.
        Assert.Contains(ItemScanRecorder.Events, e => e.ItemScan.Id == saved.Data.Id && e.CompanyId == scope.ServiceProvider.GetRequiredService<IABCSession>().CompanyId);
        Assert.Equal(2, (await service.GetById(saved.Data.Id)).Data.Quantity);
    }

    [Fact]
    public async Task AnItemScanOfAnUnknownItemIsRefused()
    {
        using var scope = await CompanyScopeAsync();
        var service = scope.ServiceProvider.GetRequiredService<IItemScansService>();

        // No item with this id is inserted, so validation must report against the ItemId field.
        var saved = await service.ValidateAndSave(await service.New(new ItemScan { ItemId = "NO-SUCH-ITEM", Quantity = 1 }));

        Assert.False(saved.IsValid);
        Assert.Contains(saved.Validation.GetFlattenedResults(), n => n.FieldId == "ItemId");
    }

    [Fact]
    public async Task ASerialNumberIsSavedUnderItsItemAndSerial()
    {
        var item = await ItemAsync(await app.CompanyIdAsync(), "");
        using var scope = await CompanyScopeAsync();
        var service = scope.ServiceProvider.GetRequiredService<ISerialNumbersService>();

        var saved = await service.ValidateAndSave(await service.New(new SerialNumber { ItemId = item, SerialNum = "SN-1" }));

        Assert.True(saved.IsValid, string.Join(", ", saved.Validation.GetFlattenedResults().Select(n => n.Message)));
        // The serial number is read back by a composite key of item id and serial joined by a
        // slash, for example ITAB12/SN-1.
        Assert.Equal(item, (await service.GetById($"{item}/SN-1")).Data.ItemId);
    }

    [Fact]
    public async Task TheBarcodeResolverFindsItemsByUpcAndEmployeesByTheirCode()
    {
        var company = await app.CompanyIdAsync();
        // A 13-character code: a leading zero followed by a random 12-digit number.
        var upc = $"0{Random.Shared.NextInt64(100000000000, 999999999999)}";
        var item = await ItemAsync(company, upc);
        var employee = Random.Shared.Next(100000, 999999).ToString();
        // The employee is written in its own scope, which is disposed before the resolver's
        // company scope is created.
        using (var setup = app.Services.CreateScope())
        {
            await using var context = setup.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
            context.Employee.Add(new Employee { Id = employee, Name = "Scanner", WorkmanCompId = "" });
            await context.SaveChangesAsync();
        }
        using var scope = await CompanyScopeAsync();
        var resolver = scope.ServiceProvider.GetRequiredService<BarcodeResolver>();

        var byUpc = await resolver.ResolveBarcode(upc);
        // Employee codes are looked up as #E followed by the employee id, for example #E123456.
        var byEmployee = await resolver.ResolveBarcode($"#E{employee}");

        var upcMatch = Assert.Single(byUpc.Matches);
        var employeeMatch = Assert.Single(byEmployee.Matches);
        // Assert.Single fails if a code matched more than one entity; each match must name its
        // entity type and the id inserted above.
        Assert.Equal(("ItemUpc", item), (upcMatch.EntityType, upcMatch.Id));
        Assert.Equal(("Employee", employee), (employeeMatch.EntityType, employeeMatch.Id));
    }
}

/// <summary>
/// Collects the item-scan announcements; the program registers every event handler of its
/// assemblies.
/// </summary>
public class ItemScanRecorder : IEventHandler<ItemScanUpdatedEvent>
{
    /// <summary>
    /// Static so the handler instance the program creates and the tests read the same bag;
    /// ConcurrentBag because handlers can add while tests enumerate.
    /// </summary>
    public static readonly ConcurrentBag<ItemScanUpdatedEvent> Events = new();

    public Task Handle(ItemScanUpdatedEvent ev)
    {
        Events.Add(ev);
        return Task.CompletedTask;
    }
}
