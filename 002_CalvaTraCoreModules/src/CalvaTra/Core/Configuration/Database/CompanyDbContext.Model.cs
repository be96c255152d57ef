/*
 * Builds the EF Core model of the company PostgreSQL database. ConfigureConventions first maps
 * every DateTime to a timestamp without time zone and every DateTime range to tsrange.
 * OnModelCreating then maps keyless query rows, views, history tables, search tables, composite
 * keys, relationships, enum and JSON conversions, and column types that differ from the defaults.
 * Its last step must stay last: it turns off database value generation for every single-column int
 * or long primary key, then turns it back on for postal codes and print channels.
 * MapJobClassIdAndSerialNumbers is shared by invoice and work order details so both store their
 * owned job class and serial data as JSON with the same property names.
 */
using CalvaTra.Core.Configuration.Database.ValueConversion;
using CalvaTra.Core.Lib.Database;
using CalvaTra.Core.Lib.Database.HistoryTables;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Modules.Finance.Models;
using CalvaTra.Core.Modules.Finance.StatementReconciliation.Repositories.Models;
using CalvaTra.Core.Modules.Sales.Invoices.Entities;
using CalvaTra.Core.Modules.Sales.Invoices.Repositories.Models;
using CalvaTra.Core.Modules.Sales.Rentals.Entities;
using CalvaTra.Core.Modules.Sales.WorkOrders.Entities;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Bills;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dashboards;
using CalvaTra.DataModels.Deposits;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Ledgers;
using CalvaTra.DataModels.Lumber;
using CalvaTra.DataModels.PurchaseOrders;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Sales;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.DataModels.Salespeople;
using CalvaTra.DataModels.ScaleTicket;
using CalvaTra.DataModels.Search;
using CalvaTra.DataModels.TimeCards;
using CalvaTra.DataModels.Trucking;
using CalvaTra.DataModels.Users;
using CalvaTra.DataModels.WorkOrders;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NpgsqlTypes;
using Setup = CalvaTra.DataModels.Configurations.SystemSetup;

namespace CalvaTra.Core.Configuration.Database
{
    public partial class CompanyDbContext
    {
        /// <summary>
        /// Runs before OnModelCreating, so column types set per property there, such as the date
        /// and TruckLoad columns, replace these defaults for those properties.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // The company tables keep local times without a time zone.
            configurationBuilder.Properties<DateTime>().HaveColumnType("timestamp without time zone");
            // DateTime ranges use the range type without time zone, matching the single DateTime
            // columns.
            configurationBuilder.Properties<NpgsqlRange<DateTime>>().HaveColumnType("tsrange");
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Rows of raw SQL queries and database functions, read through FromSql only.
            modelBuilder.Entity<BankStatementWithBalances>().HasNoKey().ToTable((string)null);
            // HasNoKey keeps results of these types untracked, so they can be read but never
            // saved; ToTable with null maps them to no table, so migrations create nothing for
            // them.
            modelBuilder.Entity<CashProjectionCustomerInvoiceQueryRow>().HasNoKey().ToTable((string)null);
            modelBuilder.Entity<InvoiceTotalsByPeriod>().HasNoKey().ToTable((string)null);
            modelBuilder.Entity<OutstandingTransactionReportItem>().HasNoKey().ToTable((string)null);
            modelBuilder.Entity<RentalEntityDTO>().HasNoKey().ToTable((string)null);
            modelBuilder.Entity<InvoiceEntityDTO>().HasNoKey().ToTable((string)null);
            modelBuilder.Entity<WorkOrderEntityDTO>().HasNoKey().ToTable((string)null);

            // The ledger and ledger_detail tables were replaced by core.ledger_entries and
            // core.ledger_entry_details.
            modelBuilder.Ignore<Ledger>();
            // Ignore takes both types out of the model, so EF maps no table for them and
            // migrations neither create nor change one.
            modelBuilder.Ignore<LedgerDetail>();

            // Views. The view types that derive from an entity are mapped on their own, not as
            // part of their base entity's table.
            modelBuilder.Entity<DepositView>(e =>
            {
                e.ToView("deposit_view");
                // These three properties are read from jsonb columns of the view.
                e.Property(v => v.AmountTendered).HasColumnType("jsonb");
                e.Property(v => v.IsDepositTotal).HasColumnType("jsonb");
                e.Property(v => v.IsBatchCreditCards).HasColumnType("jsonb");
            });
            modelBuilder.Entity<GlAccountView>().ToView("gl_account");
            // Clearing the base type makes each view a root entity; with the inherited base, EF
            // would map it into its base entity's table hierarchy with a discriminator column
            // instead of to its own view.
            modelBuilder.Entity<SalesOrderView>().HasBaseType((Type)null).ToView("sales_orders_view");
            modelBuilder.Entity<SalesOrderLineItemView>().HasBaseType((Type)null).ToView("sales_order_line_items_view");
            modelBuilder.Entity<PurchaseOrderView>(e =>
            {
                e.HasBaseType((Type)null).ToView("purchase_orders_view");
                // A detail row points to its order through Id, which is also the first part of its
                // key (Id, LineNum).
                e.HasMany(o => o.Details).WithOne(d => d.PurchaseOrder).HasForeignKey(d => d.Id);
            });
            modelBuilder.Entity<PurchaseOrderDetailView>(e =>
            {
                e.HasBaseType((Type)null).ToView("purchase_order_details_view");
                e.HasKey(d => new { d.Id, d.LineNum });
            });
            modelBuilder.Entity<LedgerEntryDetailBalance>(e =>
            {
                e.ToView("ledger_entry_detail_balances", SchemaNames.Core);
                // Keyed by the detail id it belongs to, so the view gives at most one balance row
                // per ledger entry detail.
                e.HasKey(b => b.LedgerEntryDetailId);
            });

            // Tables with history: the live rows in "core", their earlier versions in "history".
            modelBuilder.Entity<LedgerEntry>().HasHistoryTable("ledger_entry_history");
            modelBuilder.Entity<LedgerEntryDetail>(e =>
            {
                e.HasHistoryTable("ledger_entry_detail_history");
                // One-to-one: the balance's key is also its foreign key to the detail, so the view
                // needs no separate key column.
                e.HasOne(d => d.Balance).WithOne().HasForeignKey<LedgerEntryDetailBalance>(b => b.LedgerEntryDetailId);
            });
            modelBuilder.Entity<Department>(e =>
            {
                e.ToTable("departments");
                e.HasHistoryTable("departments_history");
            });
            modelBuilder.Entity<LedgerEntryHistory>(e =>
            {
                e.IsHistoryTable();
                // History rows carry no details relationship; without Ignore, EF would try to map
                // Details as a navigation to detail rows.
                e.Ignore(h => h.Details);
            });
            modelBuilder.Entity<LedgerEntryDetailHistory>(e =>
            {
                e.IsHistoryTable();
                // Stored through a conversion to long?, so the column is a nullable bigint.
                e.Property(h => h.DepartmentId).HasConversion<long?>();
            });

            // Search tables and the search queue.
            modelBuilder.Entity<CustomerSearchTerms>().ToSuperSearchTable();
            modelBuilder.Entity<EmployeeSearchTerms>().ToSuperSearchTable();
            modelBuilder.Entity<InvoiceSearchTerms>().ToSuperSearchTable();
            modelBuilder.Entity<NameSearchTerms>().ToSuperSearchTable();
            modelBuilder.Entity<SalespersonSearchTerms>().ToSuperSearchTable();
            modelBuilder.Entity<VendorSearchTerms>().ToSuperSearchTable();
            modelBuilder.Entity<WorkOrderSearchTerms>().ToSuperSearchTable();
            modelBuilder.Entity<ZipCodeSearchTerms>().ToSuperSearchTable();
            modelBuilder.Entity<SearchQueue>(e =>
            {
                e.ToTable("search_queue", SchemaNames.Search);
                // One queue row per table, action and entity: queuing the same action on the same
                // entity twice collides with the first row's key instead of adding a second row.
                e.HasKey(q => new { q.TableName, q.Action, q.EntityId });
            });

            // Keys the migrations create over several columns.
            modelBuilder.Entity<CalvaTra.DataModels.Configurations.Configuration>()
                .HasKey(c => new { c.Id, c.Module, c.Namespace, c.Key });
            modelBuilder.Entity<DashboardUserGroup>().HasKey(g => new { g.DashboardId, g.UserGroupId });
            modelBuilder.Entity<LedgerBankTransaction>().HasKey(t => new { t.Ledger, t.Id, t.LedgerType });
            modelBuilder.Entity<OrderLoadMap>().HasKey(m => new { m.RentalId, m.TruckLoadId });
            modelBuilder.Entity<SalespersonCommission>().HasKey(c => new { c.SalespersonId, c.Category });
            // Keyed by the user alone, so each user has at most one authorization row.
            modelBuilder.Entity<UserAuthorization>().HasKey(a => a.UserId);
            modelBuilder.Entity<Board>().HasKey(b => new { b.BoardId, b.LoadNumber, b.ProductionRunNumber });

            // Detail lines are keyed by their record's id and their line number.
            modelBuilder.Entity<AssemblyDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<BillDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<DepositDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<EmployeeDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<ItemDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<JobDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<LedgerATransactionDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<LedgerBTransactionDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<LedgerCTransactionDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<LedgerDTransactionDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<LedgerETransactionDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<LedgerFTransactionDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<LedgerGTransactionDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<MaterialDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<PaycheckDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<PayrollCategoryDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<PurchaseDiscountDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<ShippingChargesDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<StockAdjustmentDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<TimeCardDetail>().HasKey(d => new { d.Id, d.LineNum });
            // Invoice details link back by Id alone and have no navigation to the invoice, so
            // invoice 1001 owns details keyed (1001, 1), (1001, 2) and so on. Purchase and work
            // orders follow the same pattern.
            modelBuilder.Entity<Invoice>().HasMany(i => i.Details).WithOne().HasForeignKey(d => d.Id);
            modelBuilder.Entity<InvoiceDetail>(e =>
            {
                e.HasKey(d => new { d.Id, d.LineNum });
                // The owned job class and serial data is stored as one JSON column in the detail
                // row, with its names set by MapJobClassIdAndSerialNumbers.
                e.OwnsOne(d => d.JobClassIdAndSerialNumbers, MapJobClassIdAndSerialNumbers);
            });
            modelBuilder.Entity<PurchaseOrder>().HasMany(o => o.Details).WithOne().HasForeignKey(d => d.Id);
            modelBuilder.Entity<PurchaseOrderDetail>().HasKey(d => new { d.Id, d.LineNum });
            modelBuilder.Entity<WorkOrder>().HasMany(o => o.Details).WithOne().HasForeignKey(d => d.Id);
            modelBuilder.Entity<WorkOrderDetail>(e =>
            {
                e.HasKey(d => new { d.Id, d.LineNum });
                e.OwnsOne(d => d.JobClassIdAndSerialNumbers, MapJobClassIdAndSerialNumbers);
            });

            // Reports are told apart by their id and whether they are custom.
            modelBuilder.Entity<Report>().HasKey(r => new { r.Id, r.IsCustom });
            modelBuilder.Entity<ReportCategory>(e =>
            {
                e.HasKey(l => new { l.ReportId, l.CategoryId });
                // The link names its report by both id and custom flag, matching the two-part key
                // of Report.
                e.HasOne(l => l.Report).WithMany(r => r.CategoryLinks).HasForeignKey(l => new { l.ReportId, l.ReportIsCustom });
            });
            modelBuilder.Entity<ReportAuthorizationRule>()
                .HasOne(r => r.Report).WithMany().HasForeignKey(r => new { r.ReportId, r.ReportIsCustom });

            // Contacts: the one-letter ship-to code, the posted totals sharing the record's id and
            // the verifications kept with each location and postal code.
            modelBuilder.Entity<Customer>(e =>
            {
                // One-to-one sharing the key: the posted row's Id is both the customer's id and
                // its foreign key.
                e.HasOne(c => c.CustomerPosted).WithOne(p => p.Customer).HasForeignKey<CustomerPosted>(p => p.Id);
                e.Property(c => c.ShipResidentialCommercial).HasEnumConversion(ResidentialCommercial.R);
            });
            // Names, vendors and jobs map their ship-to code with the same conversion as
            // customers.
            modelBuilder.Entity<Name>().Property(n => n.ShipResidentialCommercial).HasEnumConversion(ResidentialCommercial.R);
            modelBuilder.Entity<Vendor>().Property(v => v.ShipResidentialCommercial).HasEnumConversion(ResidentialCommercial.R);
            modelBuilder.Entity<Job>(e =>
            {
                e.Property(j => j.ShipResidentialCommercial).HasEnumConversion(ResidentialCommercial.R);
                e.Property(j => j.FixedOty).HasEnumConversion(JobFixedOvertime.N);
            });
            // OwnsMany with ToJson stores each location's whole list of verifications in one JSON
            // column of its own row, not in a separate table.
            modelBuilder.Entity<Location>().OwnsMany(l => l.Verifications, v => v.ToJson());
            modelBuilder.Entity<PostalCode>().OwnsMany(p => p.Verifications, v => v.ToJson());

            modelBuilder.Entity<SerialNumber>()
                .HasOne(s => s.SerialNumberPosted).WithOne(p => p.SerialNumber).HasForeignKey<SerialNumberPosted>(p => p.Id);
            // The item and serial of a serial number are computed by the database from its id.
            modelBuilder.Entity<SerialNumber>().Property(s => s.ItemId).HasComputedColumnSql("split_part(id, '/', 1)", stored: true);
            modelBuilder.Entity<SerialNumber>().Property(s => s.SerialNum).HasComputedColumnSql("split_part(id, '/', 2)", stored: true);
            modelBuilder.Entity<ItemScan>(e =>
            {
                e.ToTable("item_scans");
                // The enum is stored as its member name, so renaming a member stops existing rows
                // from reading back.
                e.Property(s => s.TransactionType).HasConversion<string>();
            });
            modelBuilder.Entity<RentalDate>().HasOne(d => d.Record).WithMany(r => r.Dates).HasForeignKey(d => d.RecordId);
            // The foreign key property RecordId is stored in the rental_id column.
            modelBuilder.Entity<RentalDate>().Property(d => d.RecordId).HasColumnName("rental_id");
            // An order's place on a shipment goes with the shipment.
            modelBuilder.Entity<CalvaTra.DataModels.Dispatching.Shipment>(e =>
            {
                // Cascade: deleting a shipment also deletes the dependent rows of all three
                // collections.
                e.HasMany(s => s.Rentals).WithOne(r => r.Shipment).OnDelete(DeleteBehavior.Cascade);
                e.HasMany(s => s.Invoices).WithOne(i => i.Shipment).OnDelete(DeleteBehavior.Cascade);
                e.HasMany(s => s.WorkOrders).WithOne(w => w.Shipment).OnDelete(DeleteBehavior.Cascade);
            });
            modelBuilder.Entity<CalvaTra.DataModels.Dispatching.DispatcherPinConfiguration>(e =>
            {
                // Column names here differ from the property names.
                e.Property(c => c.ColorId).HasColumnName("color");
                e.Property(c => c.IconId).HasColumnName("icon");
            });
            modelBuilder.Entity<ScaleTicket>(e =>
            {
                e.Property(t => t.VehicleLicense).HasColumnName("truck_number");
                e.Property(t => t.TrailerLicense).HasColumnName("trailer_number");
            });

            // JSON documents.
            modelBuilder.Entity<CalvaTra.DataModels.Configurations.Configuration>()
                .Property(c => c.Value).HasColumnType("jsonb");
            modelBuilder.Entity<FormTemplate>(e =>
            {
                e.Property(t => t.Schema).HasJsonConversion().HasColumnType("jsonb");
                e.Property(t => t.ValidTables).HasJsonConversion().HasColumnType("jsonb");
            });

            // Column types the migrations chose apart from the property types.
            modelBuilder.Entity<Name>().Property(n => n.SalesTaxExpire).HasColumnType("date");
            modelBuilder.Entity<Invoice>(e =>
            {
                e.Property(i => i.Date).HasColumnType("date");
                e.Property(i => i.DeliveryDate).HasColumnType("date");
            });
            modelBuilder.Entity<WorkOrder>(e =>
            {
                e.Property(o => o.Date).HasColumnType("date");
                e.Property(o => o.DeliveryDate).HasColumnType("date");
            });
            modelBuilder.Entity<Paycheck>().Property(p => p.Date).HasColumnType("date");
            modelBuilder.Entity<TruckLoad>(e =>
            {
                // Unlike the convention, these three columns keep a time zone.
                e.Property(l => l.DateAdded).HasColumnType("timestamp with time zone");
                e.Property(l => l.DateUpdated).HasColumnType("timestamp with time zone");
                e.Property(l => l.DateDelivered).HasColumnType("timestamp with time zone");
            });
            modelBuilder.Entity<Item>().Property(i => i.LeadTime).HasColumnType("integer");
            modelBuilder.Entity<Item>().Property(i => i.UPC).HasColumnType("jsonb");
            modelBuilder.Entity<Employee>().Property(e => e.FedDependents).HasColumnType("integer");
            modelBuilder.Entity<SalesOrderLineItem>().Property(i => i.LineNum).HasColumnType("integer");
            modelBuilder.Entity<SalesOrderLineItemView>().Property(i => i.LineNum).HasColumnType("integer");
            // nameof ties each name to a SystemSetup property, so a renamed property fails to
            // compile instead of failing when the model is built.
            foreach (var setupNumber in new[]
                     {
                         nameof(Setup.APGLAdder), nameof(Setup.CurrentPeriodNumber),
                         nameof(Setup.DepartmentStartNumber), nameof(Setup.FCDays),
                         nameof(Setup.FCDaysFree), nameof(Setup.OTPerDays), nameof(Setup.OTPerEndDay),
                         nameof(Setup.PaycheckSequenceNumber), nameof(Setup.PeriodsPerYear),
                         nameof(Setup.SubcontractAdder), nameof(Setup.YearBeginningFieldNumber),
                         nameof(Setup.YearEndMonth)
                     })
            {
                modelBuilder.Entity<SystemSetup>().Property(setupNumber).HasColumnType("integer");
            }

            // Record ids are given by the program (legacy numbers, generated ids); only postal codes
            // and print channels take theirs from the database.
            foreach (var key in modelBuilder.Model.GetEntityTypes().Select(t => t.FindPrimaryKey()).Where(k => k?.Properties.Count == 1))
            {
                if (key.Properties[0].ClrType == typeof(long) || key.Properties[0].ClrType == typeof(int))
                    key.Properties[0].ValueGenerated = ValueGenerated.Never;
            }
            // These two must follow the loop, which would otherwise set their keys back to Never.
            modelBuilder.Entity<PostalCode>().Property(p => p.Id).ValueGeneratedOnAdd().UseIdentityByDefaultColumn();
            modelBuilder.Entity<PrintChannel>().Property(c => c.Id).ValueGeneratedOnAdd().UseSerialColumn();
        }

        /// <summary>
        /// Shared by invoice and work order details. The JSON names (mixed-case JobClassId and the
        /// snake_case lot and serial keys) must match the stored documents, or existing rows lose
        /// those values when read.
        /// </summary>
        private static void MapJobClassIdAndSerialNumbers<TDetail>(OwnedNavigationBuilder<TDetail, JobClassIdAndSerialNumbers> json)
            where TDetail : class
        {
            json.ToJson();
            json.Property(j => j.JobClassId).HasJsonPropertyName("JobClassId");
            json.Property(j => j.LotNumbers).HasJsonPropertyName("lot_numbers");
            json.Property(j => j.SerialNumbers).HasJsonPropertyName("serial_numbers");
        }
    }
}
