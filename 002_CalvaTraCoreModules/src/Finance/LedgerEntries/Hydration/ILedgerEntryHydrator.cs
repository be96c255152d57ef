using CalvaTra.Core.Modules.Finance.LedgerEntries.Models;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Hydration;

public interface ILedgerEntryHydrator
{
    // You can get this from the CalvaTra.DataModels.Finance.Enums.LedgerEntryEntityType
    string EntityType { get; }

    /// <summary>
    /// Each hydrator handles the ledger entries whose entity type matches EntityType.
    /// </summary>
    Task Hydrate(LedgerEntry entry);

    Task Dehydrate(LedgerEntry entry);
}
