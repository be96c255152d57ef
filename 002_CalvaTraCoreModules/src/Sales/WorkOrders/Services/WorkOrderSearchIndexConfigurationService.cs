using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;
using CalvaTra.DataModels.WorkOrders;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Sales.WorkOrders.Services
{
    /// <summary>
    /// Configuration for Work Orders search.
    /// </summary>
    /// <remarks>
    /// Creates the configuration for Work Orders search that defines the fields and their getters.
    /// Pulls entities from the company database based on the entity ID.
    /// </remarks>
    internal class WorkOrderSearchIndexConfigurationService : ISearchIndexConfigService
    {
        /// <summary>
        /// The factory for the company database context.
        /// </summary>
        private readonly ICompanyDbContextFactory dbContextFactory;

        /// <summary>
        /// Contains the defined fields for Work Order entities.
        /// </summary>
        /// <remarks>
        /// Fields can be accessed directly by key, or grouped by their child table name (if any).
        /// </remarks>
        public Dictionary<string, FieldDefinition> FieldDefinitions => new FieldDefinition[]
        {
            new FieldDefinition
            {
                // Keys must be unique, since ToDictionary throws on a duplicate ID; the same holds
                // for the child keys.
                Id = "id",
                Title = "ID",
                Getter = wo => ((WorkOrder)wo).Id.ToString()
            },
            new FieldDefinition
            {
                Id = "customer_id",
                Title = "Customer ID",
                Getter = i => ((WorkOrder)i).CustomerId,
            },
            new FieldDefinition
            {
                Id = "customer_name",
                Title = "Customer Name",
                Getter = i => ((WorkOrder)i).Customer?.Name
            },
            new FieldDefinition
            {
                Id = "ship_to_name_id",
                Title = "Ship To Name ID",
                Getter = i => ((WorkOrder)i).ShipToNameId,
            },
            new FieldDefinition
            {
                Id = "ship_to_name",
                Title = "Ship To Name",
                Getter = i => ((WorkOrder)i).ShipToName?.FullName,
            },
            new FieldDefinition
            {
                Id = "total_invoice",
                Title = "Total Invoice",
                Getter = i => ((WorkOrder)i).TotalInvoice.ToString(CultureInfo.CurrentCulture),
            },
            new FieldDefinition
            {
                Id = "bill_code",
                Title = "Bill Code",
                Getter = i => ((WorkOrder)i).BillCode,
            },
            new FieldDefinition
            {
                Id = "date",
                Title = "Date",
                Getter = i => ((WorkOrder)i).Date.ToString()
            },
            new FieldDefinition
            {
                Id = "delivery_date",
                Title = "Delivery Date",
                Getter = i => ((WorkOrder)i).DeliveryDate.ToString()
            },
            new FieldDefinition
            {
                Id = "ship_via",
                Title = "Ship Via",
                Getter = i => ((WorkOrder)i).ShipVia
            },
            new FieldDefinition
            {
                Id = "customer_po_number",
                Title = "Customer PO Number",
                Getter = i => ((WorkOrder)i).CustomerPoNumber
            },
            new FieldDefinition
            {
                Id = "slip_number",
                Title = "Slip Number",
                Getter = i => ((WorkOrder)i).SlipNumber
            },
            new FieldDefinition
            {
                Id = "remark",
                Title = "Remark",
                Getter = i => ((WorkOrder)i).Remark
            },
            new FieldDefinition
            {
                Id = "operator",
                Title = "Operator",
                Getter = i => ((WorkOrder)i).Operator,
            },
            new FieldDefinition
            {
                Id = "details",
                Title = "Work Order Details",
                ChildGetter = i => ((WorkOrder)i).Details,
                Children = new FieldDefinition[]
                {
                    new FieldDefinition
                    {
                        // Child getters receive a WorkOrderDetail, not the work order.
                        Id = "item_id",
                        Title = "Item ID",
                        Getter = d => ((WorkOrderDetail)d).ItemId
                    },
                    new FieldDefinition
                    {
                        Id = "serial_lot_numbers",
                        Title = "Serial and Lot Numbers",
                        Getter = d => JsonConvert.SerializeObject(((WorkOrderDetail)d).JobClassIdAndSerialNumbers)
                    }
                }.ToDictionary(d => d.Id)
            }
        }.ToDictionary(d => d.Id);

        /// <summary>
        /// The table name of the parent entity.
        /// </summary>
        public string EntityTableName => "work_order";

        /// <summary>
        /// The table name(s) of the child entit(ies).
        /// </summary>
        public string[] EntityChildTables => new string[]
        {
            "work_order_detail"
        };

        /// <summary>
        /// The friendly name for this entity, displayed to users.
        /// </summary>
        public string EntityFriendlyName => "Work Order";

        /// <summary>
        /// Stores the factory only; contexts are created per company in GetEntity.
        /// </summary>
        public WorkOrderSearchIndexConfigurationService(ICompanyDbContextFactory dbContextFactory)
        {
            this.dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Gets the entity described by the given refresh data from the company database.
        /// </summary>
        /// <param name="data">The refresh data holding the company ID and entity ID.</param>
        /// <param name="config">The search configuration for Work Orders.</param>
        /// <returns>The entity, or null if it doesn't exist.</returns>
        public async Task<object?> GetEntity(SearchIndexRefreshData data, SearchConfig config)
        {
            // The entity is only read for indexing, so change tracking is turned off.
            IQueryable<WorkOrder> query = dbContextFactory.CreateDbContextFromCompanyId(data.CompanyId)
                .WorkOrder
                .AsNoTracking();
            // Details are loaded only when the configuration asks for at least one detail field,
            // and as a split query so the parent row is not repeated per detail line.
            if (config.Children.ContainsKey("details") && config.Children["details"].Fields.Any())
            {
                query = query.AsSplitQuery().Include(wo => wo.Details);
            }
            // Customer and ship-to name are included only when their fields are configured;
            // otherwise those getters see null and index null.
            if (config.Fields.Contains("customer_name"))
            {
                query = query.Include(wo => wo.Customer);
            }
            if (config.Fields.Contains("ship_to_name"))
            {
                query = query.Include(wo => wo.ShipToName);
            }

            // EntityId must parse as a long or this throws FormatException. Matching more than one
            // work order throws; none returns null.
            return await query.SingleOrDefaultAsync(wo => wo.Id == long.Parse(data.EntityId));
        }

        /// <summary>
        /// Gets the entity ID out of the given SearchIndexRefreshData object.
        /// </summary>
        /// <param name="data">The SearchIndexRefreshData object to get the entity ID from.</param>
        /// <returns>The entity ID corresponding to the given SearchIndexRefreshData object.</returns>
        public object GetId(SearchIndexRefreshData data)
        {
            // Same parsing rule as GetEntity: a non-numeric EntityId throws.
            return long.Parse(data.EntityId);
        }
    }
}
