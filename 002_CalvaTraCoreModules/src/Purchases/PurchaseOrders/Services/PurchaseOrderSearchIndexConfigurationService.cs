/*
 * Describes how purchase orders are indexed for search: which fields exist, how each is read as
 * text, which tables are involved and how to load the orders named in a refresh request. A refresh
 * supplies string ids and a company id. GetEntities opens a database context for that company and
 * loads those orders, including their detail lines only when the search configuration enables
 * detail fields. The field definitions supply getters that read each loaded order, and through the
 * nested definitions each detail line. GetIds and GetIdsFromEntities convert between the incoming
 * string ids and numeric or loaded-object forms.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using CalvaTra.DataModels.PurchaseOrders;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Purchases.PurchaseOrders.Services;

public class PurchaseOrderSearchIndexConfigurationService : ISearchIndexConfigService
{
    /// <summary>
    /// Used to create a fresh context per company on each GetEntities call. The service is
    /// registered as a singleton, so it keeps no context of its own.
    /// </summary>
    private readonly ICompanyDbContextFactory dbContextFactory;

    /// <summary>
    /// Rebuilt as a new dictionary on every read, keyed by field id. ToDictionary throws
    /// ArgumentException if two definitions share an id, so ids must stay unique within each level.
    /// </summary>
    public Dictionary<string, FieldDefinition> FieldDefinitions
    {
        get
        {
            // Each getter receives the entity as object and casts it, so it throws
            // InvalidCastException if given anything other than the expected type. The
            // null-forgiving operator only silences the compiler warning, so a null property is
            // still returned as null.
            return new FieldDefinition[]
                    {
                        new()
                        {
                            // The "details" id further down is the same key GetEntities looks up
                            // in config.Children. Renaming it in only one place stops detail lines
                            // from being loaded even when detail fields are enabled.
                            Id = "id",
                            Title = "Purchase Order ID",
                            Getter = p => ((PurchaseOrder) p).Id.ToString()
                        },
                        new()
                        {
                            Id = "vendor_id",
                            Title = "Vendor ID",
                            Getter = p => ((PurchaseOrder) p).VendorId!
                        },
                        new()
                        {
                            Id = "vendor_name",
                            Title = "Vendor Name",
                            Getter = p => ((PurchaseOrder) p).VendorName!
                        },
                        new()
                        {
                            Id = "vendor_invoice_num",
                            Title = "Vendor Invoice Number",
                            Getter = p => ((PurchaseOrder) p).VendorInvoiceNumber!
                        },
                        new()
                        {
                            Id = "vendor_street",
                            Title = "Vendor Street",
                            Getter = p => ((PurchaseOrder) p).VendorStreet!
                        },
                        new()
                        {
                            Id = "vendor_city_state_zip",
                            Title = "Vendor City, State, Zip",
                            Getter = p => ((PurchaseOrder) p).VendorCityStateZip!
                        },
                        new()
                        {
                            Id = "po_total",
                            Title = "PO Total",
                            Getter = p => ((PurchaseOrder) p).TotalAmount.ToString()
                        },
                        new()
                        {
                            Id = "date",
                            Title = "Date",
                            Getter = p => ((PurchaseOrder) p).Date.ToString()
                        },
                        new()
                        {
                            Id = "order_date",
                            Title = "Order date",
                            Getter = p => ((PurchaseOrder) p).OrderDate.ToString()
                        },
                        new()
                        {
                            Id = "job_id",
                            Title = "Job ID",
                            Getter = p => ((PurchaseOrder) p).JobId!
                        },
                        new()
                        {
                            Id = "ar_invoice_id",
                            Title = "AR Invoice ID",
                            Getter = p => ((PurchaseOrder) p).ArInvoiceId.ToString()
                        },
                        new()
                        {
                            Id = "requestor",
                            Title = "Requestor",
                            Getter = p => ((PurchaseOrder) p).Requestor!
                        },
                        new()
                        {
                            Id = "ship_via",
                            Title = "Ship Via",
                            Getter = p => ((PurchaseOrder) p).ShipVia!
                        },
                        new()
                        {
                            Id = "special_instructions_1",
                            Title = "Special Instructions 1",
                            Getter = p => ((PurchaseOrder) p).SpecialInstructions1!
                        },
                        new()
                        {
                            Id = "special_instructions_2",
                            Title = "Special Instructions 2",
                            Getter = p => ((PurchaseOrder) p).SpecialInstructions2!
                        },
                        new()
                        {
                            Id = "special_instructions_3",
                            Title = "Special Instructions 3",
                            Getter = p => ((PurchaseOrder) p).SpecialInstructions3!
                        },
                        new()
                        {
                            Id = "details",
                            Title = "Purchase Order Details",
                            ChildGetter = p => ((PurchaseOrder) p).Details,
                            Children = new FieldDefinition[]
                                       {
                                           new()
                                           {
                                               // Detail getters receive each PurchaseOrderDetail
                                               // reached through the parent's ChildGetter. These
                                               // definitions form their own dictionary, so their
                                               // ids only need to be unique among the detail
                                               // fields.
                                               Id = "item_id",
                                               Title = "Item ID",
                                               Getter = pd => ((PurchaseOrderDetail) pd).ItemId!
                                           },
                                           new()
                                           {
                                               Id = "vendor_item_id",
                                               Title = "Vendor Item ID",
                                               Getter = pd => ((PurchaseOrderDetail) pd).VendorItemId!,
                                               DefaultEnabled = false
                                           },
                                           new()
                                           {
                                               Id = "amount",
                                               Title = "Amount",
                                               Getter = p => ((PurchaseOrderDetail) p).Amount.ToString()
                                           },
                                           new()
                                           {
                                               Id = "serial_numbers",
                                               Title = "Serial Numbers",
                                               Getter = p => ((PurchaseOrderDetail) p).SerialNumbers!
                                           },
                                           new()
                                           {
                                               Id = "description",
                                               Title = "Description",
                                               Getter = p => ((PurchaseOrderDetail) p).Description!,
                                               DefaultEnabled = false
                                           },
                                           new()
                                           {
                                               Id = "message",
                                               Title = "Message",
                                               Getter = p => ((PurchaseOrderDetail) p).Description!,
                                               DefaultEnabled = false
                                           }
                                       }.ToDictionary(d => d.Id)
                        }
                    }
                    .ToDictionary(d => d.Id);
        }
    }

    public string EntityTableName => "purchase_order";

    /// <summary>
    /// Lists purchase_order_detail as the single child table, paired with the single child field
    /// group "details" above.
    /// </summary>
    public string[] EntityChildTables => new[] {"purchase_order_detail"};

    public string EntityFriendlyName => "Purchase Order";

    public PurchaseOrderSearchIndexConfigurationService(ICompanyDbContextFactory dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory;
    }

    /// <summary>
    /// Loads the orders whose ids appear in data.EntityIds for data.CompanyId. For example,
    /// EntityIds ["12","40"] queries orders 12 and 40; ids that match no row are simply absent from
    /// the result. A non-numeric id makes long.Parse throw FormatException once the query runs.
    /// </summary>
    public async Task<IEnumerable<object>> GetEntities(SearchIndexRefreshData data, SearchConfig config)
    {
        // await using disposes the context when the method returns. That is why the results are
        // materialised with ToListAsync first: returning the unexecuted query would leave it to
        // run against a disposed context.
        await using var context = dbContextFactory.CreateDbContextFromCompanyId(data.CompanyId);
        // The load is read-only, so change tracking is turned off and the returned objects are not
        // tracked by the context.
        var entitiesQuery = context.PurchaseOrder.AsNoTracking();

        // Detail lines are joined in only when the config has a "details" child with at least one
        // field; otherwise the orders come back without their details loaded.
        if (config.Children.TryGetValue("details", out var detailsConfig) && detailsConfig.Fields.Any())
        {
            entitiesQuery = entitiesQuery.Include(po => po.Details);
        }

        // Deferred: the strings are parsed when the query is executed, not on this line.
        var entityIds = data.EntityIds.Select(long.Parse);

        return await entitiesQuery.Where(i => entityIds.Contains(i.Id)).ToListAsync();
    }

    /// <summary>
    /// Returns each loaded order's numeric Id as a string, the same form as the incoming EntityIds,
    /// so order 12 yields "12".
    /// </summary>
    public IEnumerable<object> GetIdsFromEntities(IEnumerable<object> data)
    {
        return data.Select(po => ((PurchaseOrder) po).Id.ToString());
    }

    /// <summary>
    /// Parses each requested string id into a boxed long, so "7" becomes 7L. A non-numeric id
    /// throws FormatException when the sequence is enumerated.
    /// </summary>
    public IEnumerable<object> GetIds(SearchIndexRefreshData data)
    {
        return data.EntityIds.Select(id => (object) long.Parse(id));
    }
}
