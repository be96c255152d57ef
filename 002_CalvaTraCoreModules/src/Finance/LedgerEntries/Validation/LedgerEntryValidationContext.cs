/*
 * Empty validation context for ledger entries, used as the context type for entry validators.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation;

public class LedgerEntryValidationContext : ValidationContext
{
}
