/*
 * Carries the parent entry alongside its detail lines, so detail validators can look at the whole
 * entry.
 */
using System.Collections.Generic;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation;

public class LedgerEntryDetailValidationContext : ValidationContext
{
    public required LedgerEntryValidate Entry { get; init; }
    /// <summary>
    /// Starts as an empty list, so validators can enumerate it without a null check.
    /// </summary>
    public List<LedgerEntryDetailValidate> Details { get; init; } = new List<LedgerEntryDetailValidate>();
}
