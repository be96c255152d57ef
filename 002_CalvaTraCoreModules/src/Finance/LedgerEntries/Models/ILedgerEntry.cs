using NpgsqlTypes;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Models;

/// <summary>
/// The scalar columns of a ledger entry, shared by the editable entry and its listing summary.
/// </summary>
public interface ILedgerEntry {
    long Id { get; }
    DateOnly Date { get; }
    DateOnly? PayPeriodEnd { get; }
    string TransactionType { get; }
    string SequenceId { get; }
    string CheckNumber { get; }
    string ExternalId { get; }
    string Status { get; }
    string? VendorId { get; }
    string? CustomerId { get; }
    string? EmployeeId { get; }
    string? NameId { get; }
    string? Memo { get; }
    string? UpdatedBy { get; }
    NpgsqlRange<DateTime> ValidRange { get; }
}
