/*
 * Holds a read-only snapshot of a ledger entry's header fields, with init-only properties and no
 * detail lines, for listing and querying.
 */
using CalvaTra.DataModels.BaseModels;
using NpgsqlTypes;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Models;

public class LedgerEntrySummary : ILedgerEntry {
    /// <summary>
    /// The parameterless constructor lets a query projection build summaries with an object
    /// initializer, as the service's GetQueryable does.
    /// </summary>
    public LedgerEntrySummary() { }

    /// <summary>
    /// Copies every header field from a loaded data entry, including UpdatedBy and ValidRange;
    /// details are not carried over.
    /// </summary>
    public LedgerEntrySummary(DataModels.Ledgers.LedgerEntry e) {
        Id = e.Id;
        Date = e.Date;
        PayPeriodEnd = e.PayPeriodEnd;
        TransactionType = e.TransactionType;
        SequenceId = e.SequenceId;
        CheckNumber = e.CheckNumber;
        ExternalId = e.ExternalId;
        Status = e.Status;
        VendorId = e.VendorId;
        CustomerId = e.CustomerId;
        EmployeeId = e.EmployeeId;
        NameId = e.NameId;
        Memo = e.Memo;

        UpdatedBy = e.UpdatedBy;
        ValidRange = e.ValidRange;
    }


    #region Interface Implimentation

    public long Id { get; init; }

    public DateOnly Date { get; init; }

    public DateOnly? PayPeriodEnd { get; init; }

    /// <summary>
    /// Starts as an empty string when an initializer leaves it unset.
    /// </summary>
    public string TransactionType { get; init; } = string.Empty;

    public string SequenceId { get; init; }

    public string CheckNumber { get; init; }

    public string ExternalId { get; init; }

    public string Status { get; init; }

    public string? VendorId { get; init; }

    public string? CustomerId { get; init; }

    public string? EmployeeId { get; init; }

    public string? NameId { get; init; }

    public string? Memo { get; init; }

    public string? UpdatedBy { get; init; }

    public NpgsqlRange<DateTime> ValidRange { get; init; }

    #endregion
}
