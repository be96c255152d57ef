/*
 * Each static class holds a single table name as a constant, so a name is changed in one place for
 * all SQL that uses it.
 */
namespace CalvaTra.Core.Configuration.Database.Models;

/// <summary>
/// Table names of the company database that migrations and raw SQL refer to.
/// </summary>
public static class ConfigurationModel
{
    /// <summary>
    /// Constants are copied into calling code when it is compiled, so after a change every project
    /// using them must be rebuilt.
    /// </summary>
    public const string TableName = "configurations";
}

public static class Search_QueueModel
{
    /// <summary>
    /// The model puts this table in the search schema; the constant has no schema, so SQL using it
    /// must qualify it.
    /// </summary>
    public const string TableName = "search_queue";
}

public static class CustomerSearchTermModel
{
    public const string TableName = "customer_search_terms";
}

public static class EmployeeSearchTermModel
{
    public const string TableName = "employee_search_terms";
}

public static class InvoiceSearchTermModel
{
    public const string TableName = "invoice_search_terms";
}

public static class NameSearchTermModel
{
    public const string TableName = "name_search_terms";
}

public static class SalespersonSearchTermModel
{
    public const string TableName = "salesperson_search_terms";
}

public static class VendorSearchTermModel
{
    public const string TableName = "vendor_search_terms";
}

public static class WorkOrderSearchTermModel
{
    public const string TableName = "work_order_search_terms";
}

public static class ZipCodeSearchTermModel
{
    public const string TableName = "zip_code_search_terms";
}

public static class Outbound
{
    public const string TableName = "scale_ticket_outbound";
}
