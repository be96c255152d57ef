/*
 * Describes how an invoice becomes search index fields and loads the invoice needed to refresh its
 * index entry. FieldDefinitions maps each field id to a getter that reads one text value from an
 * Invoice, and treats invoice details as a child collection with fields of its own. GetEntity
 * fetches the invoice for the company named in the refresh data and includes only the related data
 * the requested config needs. GetId turns the entity id text into the numeric key.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using CalvaTra.DataModels.Invoices;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Globalization;

namespace CalvaTra.Core.Modules.Sales.Invoices.Services
{
    class InvoiceSearchIndexConfigurationService : ISearchIndexConfigService
    {
        /// <summary>
        /// This is the key of the details child definition. GetEntity uses the same key to look up
        /// that child in the search config, so the two must stay equal.
        /// </summary>
        private const string DetailsId = "details";
        private readonly ICompanyDbContextFactory dbContextFactory;

        /// <summary>
        /// Builds a new dictionary on each access. The getters cast their argument to Invoice, and
        /// ToDictionary throws if two definitions share an id.
        /// </summary>
        public Dictionary<string, FieldDefinition> FieldDefinitions => new FieldDefinition[]
        {
            new FieldDefinition { Id = "id", Title = "Invoice ID", Getter = i => ((Invoice)i).Id.ToString() },
            new FieldDefinition { Id = "customer_id", Title = "Customer ID", Getter = i => ((Invoice)i).CustomerId },
            new FieldDefinition { Id = "customer_name", Title = "Customer Name", Getter = i => ((Invoice)i).Customer?.Name },
            new FieldDefinition { Id = "ship_to_name_id", Title = "Ship To Name ID", Getter = i => ((Invoice)i).ShipToNameId },
            new FieldDefinition { Id = "ship_to_name", Title = "Ship To Name", Getter = i => ((Invoice)i).ShipToName?.FullName },
            new FieldDefinition { Id = "total_invoice", Title = "Total Invoice", Getter = i => ((Invoice)i).TotalInvoice.ToString(CultureInfo.CurrentCulture) },
            new FieldDefinition { Id = "bill_code", Title = "Bill Code", Getter = i => ((Invoice)i).BillCode },
            new FieldDefinition { Id = "date", Title = "Date", Getter = i => ((Invoice)i).Date.ToString() },
            new FieldDefinition { Id = "delivery_date", Title = "Delivery Date", Getter = i => ((Invoice)i).DeliveryDate.ToString() },
            new FieldDefinition { Id = "ship_via", Title = "Ship Via", Getter = i => ((Invoice)i).ShipVia },
            new FieldDefinition { Id = "customer_po_number", Title = "Customer PO Number", Getter = i => ((Invoice)i).CustomerPoNumber },
            new FieldDefinition { Id = "slip_number", Title = "Slip Number", Getter = i => ((Invoice)i).SlipNumber },
            new FieldDefinition { Id = "remark", Title = "Remark", Getter = i => ((Invoice)i).Remark },
            new FieldDefinition { Id = "operator", Title = "Operator", Getter = i => ((Invoice)i).Operator },
            new FieldDefinition { Id = DetailsId, Title = "Invoice Details", ChildGetter = i => ((Invoice)i).Details, Children = new FieldDefinition[]
            {
                new FieldDefinition { Id = "item_id", Title = "Item ID", Getter = d => ((InvoiceDetail)d).ItemId },
                new FieldDefinition { Id = "serial_lot_numbers", Title = "Serial and Lot Numbers", Getter = d => JsonConvert.SerializeObject(((InvoiceDetail)d).JobClassIdAndSerialNumbers) },
            }.ToDictionary(d => d.Id, d => d)}
        }.ToDictionary(d => d.Id, d => d);

        public string EntityTableName => "invoice";
        public string[] EntityChildTables => new string[] { "invoice_detail" };
        public string EntityFriendlyName => "Invoice";

        public InvoiceSearchIndexConfigurationService(ICompanyDbContextFactory dbContextFactory)
        {
            this.dbContextFactory = dbContextFactory;
        }

        public async Task<object> GetEntity(SearchIndexRefreshData data, SearchConfig config)
        {
            // The invoice is only read here, so the context does not track it.
            var query = dbContextFactory.CreateDbContextFromCompanyId(data.CompanyId, false).Invoice.AsNoTracking();

            // Details are loaded only when the config asks for at least one detail field. The
            // split query fetches them in a separate SQL query instead of a join.
            if (config.Children.ContainsKey(DetailsId) && config.Children[DetailsId].Fields.Any())
            {
                query = query
                    .AsSplitQuery()
                    .Include(i => i.Details);
            }

            // Without this include, Customer stays null and the customer_name getter yields null;
            // ship_to_name works the same way below.
            if (config.Fields.Contains("customer_name"))
            {
                query = query.Include(i => i.Customer);
            }

            if (config.Fields.Contains("ship_to_name"))
            {
                query = query.Include(i => i.ShipToName);
            }

            // long.Parse throws on a non-numeric id. The query returns null when no invoice has
            // that id.
            return await query.SingleOrDefaultAsync(i => i.Id == long.Parse(data.EntityId));
        }

        public object GetId(SearchIndexRefreshData data)
        {
            // Parses the id the same way GetEntity does, so it fails on the same non-numeric ids.
            return long.Parse(data.EntityId);
        }
    }
}
