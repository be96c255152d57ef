/*
 * Sales lead, lead source and lead status-reason records, each carrying only a nullable string
 * key.
 */
namespace CalvaTra.DataModels.SalesLeads
{
    public class SalesLead
    {
        public string? Id { get; set; }
    }

    public class SalesLeadSource
    {
        public string? Id { get; set; }
    }

    public class SalesLeadStatusReason
    {
        public string? Id { get; set; }
    }
}
