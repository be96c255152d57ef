/*
 * Fields shared by the salesperson add and update inputs. The input mapper turns null strings into
 * empty ones and null job numbers into zero, and it rebuilds the commission list by category.
 */
using System.Collections.Generic;

namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Inputs
{
    /// <summary>
    /// Shared field set for salesperson inputs.
    /// </summary>
    public abstract class SalespersonInputBase
    {
        public string Name { get; init; } = string.Empty;
        public string? Phone { get; init; }
        public string? Extension { get; init; }
        public string? UserNumber { get; init; }
        public string? Custom { get; init; }
        public long? CurrentJob { get; init; }
        public long? PrimaryJob { get; init; }
        public List<SalespersonCommissionInput>? Commissions { get; init; }
    }
}
