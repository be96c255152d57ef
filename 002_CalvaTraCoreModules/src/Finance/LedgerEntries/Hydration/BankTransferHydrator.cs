/*
 * Splits a bank transfer's ledger lines into a credited and a debited bank or credit-card line
 * plus the rest, and merges them back. Hydrate fills CreditDetail, DebitDetail and Details from
 * entry.Entry.Details, and Dehydrate writes them back.
 */
using System.Linq;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Hydration;

using CalvaTra.Core.Modules.Finance.LedgerEntries.Models;

using System.Collections.Generic;
using System.Threading.Tasks;

internal class BankTransferHydrator : ILedgerEntryHydrator
{
    public string EntityType => "Bank Transfer";

    public Task Hydrate(LedgerEntry entry)
    {
        // Works on a copy, so picking lines leaves entry.Entry.Details untouched; a null list
        // makes the constructor throw.
        var trimmedList = new List<DataModels.Ledgers.LedgerEntryDetail>(entry.Entry.Details);
        // With no lines, or with both sides already set, Details is not assigned.
        if (trimmedList.Count <= 0 || (entry != null && entry.CreditDetail != null && entry.DebitDetail != null))
        {
            return Task.CompletedTask;
        }

        // Picks the first positive credit on an account whose Statement1Type is "B" or "C".
        entry.CreditDetail ??= trimmedList.FirstOrDefault(d =>
        {
            if (d is
                {
                    CreditAmount: > 0,
                    GlAccount: { Statement1Type: "B" or "C" }
                })
            {
                return true;
            }

            return false;
        });
        // Removed so the debit search cannot reuse it.
        if (entry.CreditDetail != null)
        {
            trimmedList.Remove(entry.CreditDetail);
        }

        entry.DebitDetail ??= trimmedList.FirstOrDefault(d =>
        {
            if (d is
                {
                    DebitAmount: > 0,
                    GlAccount: { Statement1Type: "B" or "C" }
                })
            {
                return true;
            }

            return false;
        });
        if (entry.DebitDetail != null)
        {
            trimmedList.Remove(entry.DebitDetail);
        }

        // Lines A (credit 100, "B"), B (debit 100, "B") and C give CreditDetail A, DebitDetail B
        // and Details [C].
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
                entry.Entry.Details.Insert(0,
                    entry.CreditDetail);
            }

            detailsToKeep.Add(entry.CreditDetail);
        }

        if (entry.DebitDetail != null)
        {
            if (!entry.Entry.Details.Contains(entry.DebitDetail))
            {
                // Inserted after the credit, so when both are missing the debit ends up first.
                entry.Entry.Details.Insert(0,
                    entry.DebitDetail);
            }

            detailsToKeep.Add(entry.DebitDetail);
        }

        // Drops stored lines that are in none of Details, CreditDetail or DebitDetail.
        entry.Entry.Details.RemoveAll(d => !detailsToKeep.Contains(d));

        return Task.CompletedTask;
    }
}
