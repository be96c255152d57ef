/*
 * Wraps a data-layer ledger entry so that the module's model reads and writes straight through to
 * it. Each header property forwards its get and set to the wrapped entry, so a change on the model
 * is a change on that same object, which the service later hands to the repository. The debit,
 * credit and Details properties are the only ones held on the wrapper itself, and nothing here
 * copies them to the entry.
 */
using CalvaTra.DataModels.Ledgers;
using CalvaTra.DataModels.BaseModels;
using NpgsqlTypes;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Models;

public class LedgerEntry : ILedgerEntry {
    public LedgerEntry(DataModels.Ledgers.LedgerEntry entry) {
        Entry = entry;
    }
    
    public LedgerEntry() {
        Entry = new ();
    }

    /// <summary>
    /// Get-only and internal, so the wrapped entry is fixed at construction; the service reaches
    /// through it to stage, save and delete the underlying row.
    /// </summary>
    internal DataModels.Ledgers.LedgerEntry Entry { get; }

    #region Interface Implementation

    public long Id {
        get => Entry.Id;
        set => Entry.Id = value;
    }

    public DateOnly Date {
        get => Entry.Date;
        set => Entry.Date = value;
    }

    public DateOnly? PayPeriodEnd {
        get => Entry.PayPeriodEnd;
        set => Entry.PayPeriodEnd = value;
    }

    public string TransactionType {
        get => Entry.TransactionType;
        set => Entry.TransactionType = value;
    }

    public string SequenceId {
        get => Entry.SequenceId;
        set => Entry.SequenceId = value;
    }

    public string CheckNumber {
        get => Entry.CheckNumber;
        set => Entry.CheckNumber = value;
    }

    public string ExternalId {
        get => Entry.ExternalId;
        set => Entry.ExternalId = value;
    }

    public string Status {
        get => Entry.Status;
        set => Entry.Status = value;
    }

    public string? VendorId {
        get => Entry.VendorId;
        set => Entry.VendorId = value;
    }

    public string? CustomerId {
        get => Entry.CustomerId;
        set => Entry.CustomerId = value;
    }

    public string? EmployeeId {
        get => Entry.EmployeeId;
        set => Entry.EmployeeId = value;
    }

    public string? NameId {
        get => Entry.NameId;
        set => Entry.NameId = value;
    }

    public string? Memo {
        get => Entry.Memo;
        set => Entry.Memo = value;
    }

    /// <summary>
    /// Read-only on the model: these two come from the data entry and cannot be set through this
    /// wrapper.
    /// </summary>
    public string? UpdatedBy => Entry.UpdatedBy;
    public NpgsqlRange<DateTime> ValidRange => Entry.ValidRange;
    

    /// <summary>
    /// Not forwarded to the wrapped entry; the service's Save moves Details onto the entry,
    /// directly or through a hydrator.
    /// </summary>
    public LedgerEntryDetail? DebitDetail { get; set; }
    public LedgerEntryDetail? CreditDetail { get; set; }

    public List<LedgerEntryDetail>? Details { get; set; }

    #endregion
}
