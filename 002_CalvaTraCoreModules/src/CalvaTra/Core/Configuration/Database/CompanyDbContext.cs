/*
 * Provides an Entity Framework Core context that exposes one typed set per company entity and can
 * report which scalar fields of a tracked entity have changed. ChangedFields picks its baseline by
 * entity state. A newly added entity is compared against a freshly constructed instance of its
 * type. Any other entity is compared against the original values EF recorded when it was loaded or
 * attached. The constructor can raise the command timeout for long-running work. Each DbSet
 * property fetches its set through Set<T>() on every access and holds no state of its own.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database.Models;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Bills;
using CalvaTra.DataModels.Cabinets;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Deposits;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Forms;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Ledgers;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.Shipping;
using CalvaTra.DataModels.Trucking;
using Microsoft.EntityFrameworkCore;
using System;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Dashboard = CalvaTra.DataModels.Dashboards.Dashboard;
using DashboardUserGroup = CalvaTra.DataModels.Dashboards.DashboardUserGroup;
using CalvaTra.DataModels.Dashboards;
using CalvaTra.DataModels.TimeCards;
using CalvaTra.DataModels.Integrations;

namespace CalvaTra.Core.Configuration.Database
{
    public partial class CompanyDbContext : DbContext
    {
        /// <summary>
        /// Returns one entry per changed mapped property, as name, old value and new value, and an
        /// empty collection when nothing differs. The argument must be an instance of an entity
        /// type in this context's model, because Entry() on a type the model does not know throws.
        /// The result depends on what the context has tracked up to the call, so call it before
        /// SaveChanges, which resets original values and states.
        /// </summary>
        public EntityChangedFields ChangedFields(object data)
        {
            var entityChangedFields = new EntityChangedFields();
            var entityEntry = this.Entry(data);
            // Scans only this entity for changes, so property edits made since loading show up in
            // State and IsModified even when automatic change detection is turned off on the
            // context.
            entityEntry.DetectChanges();
            // Added entities have no database row to compare against, and EF does not flag their
            // properties as modified, so the IsModified path below would report nothing for them.
            if (entityEntry.State == EntityState.Added)
            {
                var type = data.GetType();

                // Builds the baseline from the type's public parameterless constructor, which
                // throws if there is none. Values set by that constructor or by field initializers
                // count as "unchanged". For example, a new entity whose Amount defaults to 0 and
                // is set to 10 yields ("Amount", 0, 10), while a property left at its default is
                // omitted.
                var original = Activator.CreateInstance(type);
                // Walks only the mapped scalar properties, so navigations and collections are
                // never compared or reported.
                foreach (var property in entityEntry.CurrentValues.Properties)
                {
                    var propertyEntry = entityEntry.Property(property.Name);
                    // Reads the baseline value through reflection by the same property name, so
                    // the CLR property name must match the EF property name.
                    var originalValue = type.GetProperty(property.Name).GetValue(original);
                    // Static object.Equals treats two nulls as equal and compares boxed values by
                    // value, so 5 against 5 is not a change. Reference types without value
                    // equality, such as arrays, are equal only when they are the same instance.
                    if (!Equals(propertyEntry.CurrentValue, originalValue))
                    {
                        entityChangedFields.Add(property.Name, originalValue, propertyEntry.CurrentValue);
                    }
                }
            }
            else
            {
                // Covers every state other than Added, and relies on EF's per-property modified
                // flags set by the change scan above.
                foreach (var property in entityEntry.CurrentValues.Properties)
                {
                    var propertyEntry = entityEntry.Property(property.Name);
                    if (propertyEntry.IsModified)
                    {
                        // OriginalValue is the snapshot taken when the entity was queried or
                        // attached, not a fresh read from the database.
                        entityChangedFields.Add(property.Name, propertyEntry.OriginalValue, propertyEntry.CurrentValue);
                    }
                }
            }
            return entityChangedFields;
        }

        /// <summary>
        /// With longTimeout left false, the provider's default command timeout is kept. With true,
        /// every command run through this context instance may take up to five minutes before
        /// timing out. Options are passed to the base unchanged, so provider and connection come
        /// entirely from the caller.
        /// </summary>
        public CompanyDbContext(DbContextOptions<CompanyDbContext> options, bool longTimeout=false):base(options) {
            if (longTimeout){
                this.Database.SetCommandTimeout(TimeSpan.FromMinutes(5));
            }
        }

        /// <summary>
        /// Sets are getter-only and call Set&lt;T&gt;() each time. They are virtual, so a derived
        /// context can override any of them. By EF Core convention the property name becomes the
        /// default table name unless configuration says otherwise, so renaming a property here can
        /// change the table it maps to.
        /// </summary>
        public virtual DbSet<AccountsPayableCheck> AccountsPayableCheck { get { return Set<AccountsPayableCheck>(); } }

        public virtual DbSet<Assembly> Assembly { get { return Set<Assembly>(); } }

        public virtual DbSet<AssemblyDetail > AssemblyDetail { get { return Set<AssemblyDetail>(); } }

        public virtual DbSet<BankReconciliation> BankReconciliation { get { return Set<BankReconciliation>(); } }

        public virtual DbSet<BankReconciliationPosted> BankReconciliationPosted { get { return Set<BankReconciliationPosted>(); } }

        /// <summary>
        /// The property name is plural while the entity is singular. Callers use the property name,
        /// and that name can also drive the default table name.
        /// </summary>
        public virtual DbSet<BankStatement> BankStatements { get { return Set<BankStatement>(); } }

        public virtual DbSet<Bill> Bill { get { return Set<Bill>(); } }

        public virtual DbSet<BillDetail> BillDetail { get { return Set<BillDetail>(); } }

        public virtual DbSet<BillModified> BillModified { get { return Set<BillModified>(); } }

        public virtual DbSet<BillPosted> BillPosted { get { return Set<BillPosted>(); } }

        /// <summary>
        /// Fully qualified because the Lumber namespace is not imported, so a bare Board would not
        /// resolve.
        /// </summary>
        public virtual DbSet<CalvaTra.DataModels.Lumber.Board> Board { get { return Set<CalvaTra.DataModels.Lumber.Board>(); } }

        public virtual DbSet<Cabinet> Cabinet { get { return Set<Cabinet>(); } }

        public virtual DbSet<CabinetFormula> CabinetFormula { get { return Set<CabinetFormula>(); } }

        public virtual DbSet<CabinetFormulaDetail> CabinetFormulaDetail { get { return Set<CabinetFormulaDetail>(); } }

        public virtual DbSet<CabinetOrder> CabinetOrder { get { return Set<CabinetOrder>(); } }

        public virtual DbSet<CabinetShopOrder> CabinetShopOrder { get { return Set<CabinetShopOrder>(); } }

        public virtual DbSet<CabinetShopOrderPosted> CabinetShopOrderPosted { get { return Set<CabinetShopOrderPosted>(); } }

        public virtual DbSet<CabinetShopOrderUnit> CabinetShopOrderUnit { get { return Set<CabinetShopOrderUnit>(); } }

        /// <summary>
        /// Like the other detail sets, rows are reached through this set separately from their
        /// parent order. Loading a parent does not load these unless the query includes them.
        /// </summary>
        public virtual DbSet<CabinetShopOrderUnitDetail> CabinetShopOrderUnitDetail{ get { return Set<CabinetShopOrderUnitDetail>(); } }

        public virtual DbSet<CalvaTra.DataModels.Contacts.CallerIdCrossReference> CallerIdCrossReference { get { return Set<CalvaTra.DataModels.Contacts.CallerIdCrossReference>(); } }

        public virtual DbSet<CreditCardTransaction> CreditCardTransaction { get { return Set<CreditCardTransaction>(); } }

        /// <summary>
        /// Fully qualified because, inside CalvaTra.Core.Configuration.Database, a bare
        /// Configuration binds to the enclosing CalvaTra.Core.Configuration namespace rather than
        /// to the entity type.
        /// </summary>
        public virtual DbSet<CalvaTra.DataModels.Configurations.Configuration> Configurations { get { return Set<CalvaTra.DataModels.Configurations.Configuration>(); } }

        public virtual DbSet<Customer> Customer { get { return Set<Customer>(); } }

        public virtual DbSet<CustomerPosted> CustomerPosted { get { return Set<CustomerPosted>(); } }

        public virtual DbSet<CustomerSearchTerms> CustomerSearchTerms { get { return Set<CustomerSearchTerms>(); } }

        public virtual DbSet<CustomerType> CustomerType { get { return Set<CustomerType>(); } }

        /// <summary>
        /// Dashboard and DashboardUserGroup bind through the using aliases at the top. An alias
        /// takes precedence over same-named types brought in by namespace imports, so these stay
        /// pinned to the Dashboards types.
        /// </summary>
        public virtual DbSet<Dashboard> Dashboards { get { return Set<Dashboard>(); } }

        public virtual DbSet<DashboardUserGroup> DashboardUserGroups { get { return Set<DashboardUserGroup>(); } }

        public virtual DbSet<Department> Department { get { return Set<Department>(); } }

        public virtual DbSet<Deposit> Deposit { get { return Set<Deposit>(); } }

        public virtual DbSet<DepositDetail> DepositDetail { get { return Set<DepositDetail>(); } }

        /// <summary>
        /// Mapped like any other entity set. Whether it can be written depends on how the entity
        /// and its table or view are configured, not on anything in this property.
        /// </summary>
        public virtual DbSet<DepositView> DepositView { get { return Set<DepositView>(); } }

        public virtual DbSet<CalvaTra.DataModels.Dispatching.DispatcherPinConfiguration> DispatcherPinConfigurations { get { return Set<CalvaTra.DataModels.Dispatching.DispatcherPinConfiguration>(); } }

        public virtual DbSet<CalvaTra.DataModels.Dispatching.DispatcherPinColor> DispatcherPinColors { get { return Set<CalvaTra.DataModels.Dispatching.DispatcherPinColor>(); } }

        public virtual DbSet<CalvaTra.DataModels.Dispatching.DispatcherPinIcon> DispatcherPinIcons { get { return Set<CalvaTra.DataModels.Dispatching.DispatcherPinIcon>(); } }

        public virtual DbSet<Driver> Drivers { get { return Set<Driver>(); } }

        public virtual DbSet<Email> Emails { get { return Set<Email>(); } }

        public virtual DbSet<EmailAccount> EmailAccounts { get { return Set<EmailAccount>(); } }

        public virtual DbSet<EmailAttachment> EmailAttachments { get { return Set<EmailAttachment>(); } }

        public virtual DbSet<Employee> Employee { get { return Set<Employee>(); } }

        public virtual DbSet<EmployeeAdditionalInfo> EmployeeAdditionalInfo { get { return Set<EmployeeAdditionalInfo>(); } }

        public virtual DbSet<EmployeeDetail> EmployeeDetail { get { return Set<EmployeeDetail>(); } }

        public virtual DbSet<EmployeePosted> EmployeePosted { get { return Set<EmployeePosted>(); } }

        public virtual DbSet<EmployeeSearchTerms> EmployeeSearchTerms { get { return Set<EmployeeSearchTerms>(); } }

        public virtual DbSet<EmployerFile> EmployerFile { get { return Set<EmployerFile>(); } }

        public virtual DbSet<FixedAsset> FixedAsset { get { return Set<FixedAsset>(); } }

        public virtual DbSet<Form1099> Form1099 { get { return Set<Form1099>(); } }

        public virtual DbSet<FormTemplate> FormTemplates { get { return Set<FormTemplate>(); } }

        public virtual DbSet<GlAccount> GlAccount { get { return Set<GlAccount>(); } }

        public virtual DbSet<GlAccountPosted> GlAccountPosted { get { return Set<GlAccountPosted>(); } }

        public virtual DbSet<GlAccountView> GlAccountView { get { return Set<GlAccountView>(); } }

        public virtual DbSet<Holiday> Holiday { get { return Set<Holiday>(); } }

        /// <summary>
        /// Exposes Integration entities from the imported Integrations namespace through the same
        /// Set&lt;T&gt;() pattern as the other sets.
        /// </summary>
        public virtual DbSet<Integration> Integrations { get { return Set<Integration>(); } }

        public virtual DbSet<Invoice> Invoice { get { return Set<Invoice>(); } }

        public virtual DbSet<InvoiceSerialNumbers> InvoiceSerialNumbers { get { return Set<InvoiceSerialNumbers>(); } }

        public virtual DbSet<InvoiceDetail> InvoiceDetail { get { return Set<InvoiceDetail>(); } }

        public virtual DbSet<InvoiceDate> InvoiceDates { get { return Set<InvoiceDate>(); } }

        /// <summary>
        /// The property name InvoicesLoaded differs from the entity name InvoiceLoaded. Queries and
        /// LINQ must use the property name.
        /// </summary>
        public virtual DbSet<InvoiceLoaded> InvoicesLoaded { get { return Set<InvoiceLoaded>(); } }

        public virtual DbSet<InvoicePosted> InvoicePosted { get { return Set<InvoicePosted>(); } }

        public virtual DbSet<InvoiceShipment> InvoiceShipments { get { return Set<InvoiceShipment>(); } }

        public virtual DbSet<InvoiceSearchTerms> InvoiceSearchTerms { get { return Set<InvoiceSearchTerms>(); } }

        public virtual DbSet<Item> Item { get { return Set<Item>(); } }

        public virtual DbSet<ItemDetail> ItemDetail { get { return Set<ItemDetail>(); } }

        public virtual DbSet<ItemLogImage> ItemLogImages { get { return Set<ItemLogImage>(); } }

        public virtual DbSet<ItemPosted> ItemPosted { get { return Set<ItemPosted>(); } }

        public virtual DbSet<ItemPriorQuantitySold> ItemPriorQuantitySold { get { return Set<ItemPriorQuantitySold>(); } }

        public virtual DbSet<ItemPriorQuantitySoldPosted> ItemPriorQuantitySoldPosted { get { return Set<ItemPriorQuantitySoldPosted>(); } }

        public virtual DbSet<ItemScan> ItemScan { get { return Set<ItemScan>(); } }

        public virtual DbSet<Job> Job { get { return Set<Job>(); } }

        public virtual DbSet<JobClass> JobClass { get { return Set<JobClass>(); } }

        public virtual DbSet<JobCost> JobCost { get { return Set<JobCost>(); } }

        public virtual DbSet<JobCostPosted> JobCostPosted { get { return Set<JobCostPosted>(); } }

        public virtual DbSet<JobDetail> JobDetail { get { return Set<JobDetail>(); } }

        public virtual DbSet<JobPosted> JobPosted { get { return Set<JobPosted>(); } }

        public virtual DbSet<LaborBillingRate> LaborBillingRate { get { return Set<LaborBillingRate>(); } }

        public virtual DbSet<Ledger> Ledger { get { return Set<Ledger>(); } }

        /// <summary>
        /// Ledgers A through G each follow the same three-set pattern of Transaction,
        /// TransactionDetail and TransactionPosted. Adding or renaming a lettered ledger means
        /// keeping all three sets consistent.
        /// </summary>
        public virtual DbSet<LedgerATransaction> LedgerATransaction { get { return Set<LedgerATransaction>(); } }

        public virtual DbSet<LedgerATransactionDetail> LedgerATransactionDetail { get { return Set<LedgerATransactionDetail>(); } }

        public virtual DbSet<LedgerATransactionPosted> LedgerATransactionPosted { get { return Set<LedgerATransactionPosted>(); } }

        public virtual DbSet<LedgerBTransaction> LedgerBTransaction { get { return Set<LedgerBTransaction>(); } }

        public virtual DbSet<LedgerBTransactionDetail> LedgerBTransactionDetail { get { return Set<LedgerBTransactionDetail>(); } }

        public virtual DbSet<LedgerBTransactionPosted> LedgerBTransactionPosted { get { return Set<LedgerBTransactionPosted>(); } }

        /// <summary>
        /// Unlike the lettered ledgers, bank transactions have a single set here with no detail or
        /// posted counterpart.
        /// </summary>
        public virtual DbSet<LedgerBankTransaction> LedgerBankTransactions { get { return Set<LedgerBankTransaction>(); } }

        public virtual DbSet<LedgerCTransaction> LedgerCTransaction { get { return Set<LedgerCTransaction>(); } }

        public virtual DbSet<LedgerCTransactionDetail> LedgerCTransactionDetail { get { return Set<LedgerCTransactionDetail>(); } }

        public virtual DbSet<LedgerCTransactionPosted> LedgerCTransactionPosted { get { return Set<LedgerCTransactionPosted>(); } }

        public virtual DbSet<LedgerDetail> LedgerDetail { get { return Set<LedgerDetail>(); } }

        public virtual DbSet<LedgerDTransaction> LedgerDTransaction { get { return Set<LedgerDTransaction>(); } }

        public virtual DbSet<LedgerDTransactionDetail> LedgerDTransactionDetail { get { return Set<LedgerDTransactionDetail>(); } }

        public virtual DbSet<LedgerDTransactionPosted> LedgerDTransactionPosted { get { return Set<LedgerDTransactionPosted>(); } }

        public virtual DbSet<LedgerEntry> LedgerEntries { get { return Set<LedgerEntry>(); } }

        public virtual DbSet<LedgerEntryDetail> LedgerEntryDetails { get { return Set<LedgerEntryDetail>(); } }

        public virtual DbSet<LedgerETransaction> LedgerETransaction { get { return Set<LedgerETransaction>(); } }

        public virtual DbSet<LedgerETransactionDetail> LedgerETransactionDetail { get { return Set<LedgerETransactionDetail>(); } }

        public virtual DbSet<LedgerETransactionPosted> LedgerETransactionPosted { get { return Set<LedgerETransactionPosted>(); } }

        public virtual DbSet<LedgerFTransaction> LedgerFTransaction { get { return Set<LedgerFTransaction>(); } }

        public virtual DbSet<LedgerFTransactionDetail> LedgerFTransactionDetail { get { return Set<LedgerFTransactionDetail>(); } }

        public virtual DbSet<LedgerFTransactionPosted> LedgerFTransactionPosted { get { return Set<LedgerFTransactionPosted>(); } }

        public virtual DbSet<LedgerGTransaction> LedgerGTransaction { get { return Set<LedgerGTransaction>(); } }

        public virtual DbSet<LedgerGTransactionDetail> LedgerGTransactionDetail { get { return Set<LedgerGTransactionDetail>(); } }

        public virtual DbSet<LedgerGTransactionPosted> LedgerGTransactionPosted { get { return Set<LedgerGTransactionPosted>(); } }

        public virtual DbSet<LedgerTransaction> LedgerTransaction { get { return Set<LedgerTransaction>(); } }

        /// <summary>
        /// The set name and entity name are identical, so both the property and the default table
        /// name follow LedgerTransactionCloseoutIndex.
        /// </summary>
        public virtual DbSet<LedgerTransactionCloseoutIndex> LedgerTransactionCloseoutIndex { get { return Set<LedgerTransactionCloseoutIndex>(); } }

        public virtual DbSet<LedgerTransactionDetail> LedgerTransactionDetail { get { return Set<LedgerTransactionDetail>(); } }

        public virtual DbSet<LedgerTransactionPosted> LedgerTransactionPosted { get { return Set<LedgerTransactionPosted>(); } }

        public virtual DbSet<Load> Loads { get { return Set<Load>(); } }

        public virtual DbSet<Location> Locations { get { return Set<Location>(); } }

        /// <summary>
        /// Fully qualified even though Dispatching is imported. It resolves to the same type either
        /// way, so the qualification only guards against a same-named type from another imported
        /// namespace.
        /// </summary>
        public virtual DbSet<CalvaTra.DataModels.Dispatching.LoadLog> LoadLogs { get { return Set<CalvaTra.DataModels.Dispatching.LoadLog>(); } }

        public virtual DbSet<Manifest> Manifest { get { return Set<Manifest>(); } }

        public virtual DbSet<MarketPrice> MarketPrice { get { return Set<MarketPrice>(); } }

        public virtual DbSet<Material> Material { get { return Set<Material>(); } }

        public virtual DbSet<MaterialDetail> MaterialDetail { get { return Set<MaterialDetail>(); } }

        public virtual DbSet<MessageLog> MessageLog { get { return Set<MessageLog>(); } }

        /// <summary>
        /// The property is named Name, the same as its entity type. Inside this class a bare Name
        /// in a type position still refers to the entity type, while member access refers to the
        /// set.
        /// </summary>
        public virtual DbSet<Name> Name { get { return Set<Name>(); } }

        public virtual DbSet<NamePosted> NamePosted { get { return Set<NamePosted>(); } }

        public virtual DbSet<NameSearchTerms> NameSearchTerms { get { return Set<NameSearchTerms>(); } }

        /// <summary>
        /// Follows the same pattern as the sets above. A new set added here needs only the
        /// property, because Set&lt;T&gt;() finds the entity type through the model.
        /// </summary>
        public virtual DbSet<Paycheck> Paycheck { get { return Set<Paycheck>(); } }

    }

}
