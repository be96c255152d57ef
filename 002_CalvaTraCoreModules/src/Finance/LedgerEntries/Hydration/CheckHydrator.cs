/*
 * Separates a check's credited bank line from its other ledger lines and merges them back. Hydrate
 * picks CreditDetail out of entry.Entry.Details and leaves the rest in Details, and Dehydrate
 * rebuilds entry.Entry.Details from them.
 */
using System.Linq;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Hydration;

using CalvaTra.Core.Modules.Finance.LedgerEntries.Models;

using System.Collections.Generic;
using System.Threading.Tasks;

internal class CheckHydrator : ILedgerEntryHydrator
{
    public string EntityType => "Check";

    public Task Hydrate(LedgerEntry entry)
    {
        var trimmedList = new List<DataModels.Ledgers.LedgerEntryDetail>(entry.Entry.Details);
        if (trimmedList.Count <= 0)
        {
            return Task.CompletedTask;
        }

        // An existing credit line skips hydration entirely, so Details is not filled either.
        if (entry.CreditDetail != null)
        {
            return Task.CompletedTask;
        }

        {
            // Only "B" accounts qualify here, unlike the bank-transfer rule, which also accepts
            // "C".
            entry.CreditDetail = trimmedList.FirstOrDefault(d =>
            {
                if (d is
                    {
                        CreditAmount: > 0,
                        GlAccount.Statement1Type: "B"
                    })
                {
                    return true;
                }

                return false;
            });
            if (entry.CreditDetail != null)
            {
                trimmedList.Remove(entry.CreditDetail);
            }
        }

        // Lines A (credit 50, "B") and B give CreditDetail A and Details [B]; with no match,
        // Details holds every line.
        entry.Details = trimmedList;


        return Task.CompletedTask;
    }

    public Task Dehydrate(LedgerEntry entry)
    {
        var detailsToKeep = new List<DataModels.Ledgers.LedgerEntryDetail>();

        if (entry.Details != null)
        {
            entry.Entry.Details ??= [];

            foreach (var detail in entry.Details)
            {
                if (!entry.Entry.Details.Contains(detail))
                {
                    entry.Entry.Details.Add(detail);
                }

                detailsToKeep.Add(detail);
            }
        }

        if (entry.CreditDetail != null)
        {
            if (!entry.Entry.Details.Contains(entry.CreditDetail))
            {
                // Put at the front when it is missing from the stored list.
                entry.Entry.Details.Insert(0,
                    entry.CreditDetail);
            }

            detailsToKeep.Add(entry.CreditDetail);
        }

        // Removes stored lines that are no longer in Details or CreditDetail.
        entry.Entry.Details.RemoveAll(d => !detailsToKeep.Contains(d));

        return Task.CompletedTask;
    }
}
