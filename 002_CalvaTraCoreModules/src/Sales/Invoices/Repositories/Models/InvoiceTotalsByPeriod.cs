/*
 * Immutable positional record pairing a period's start time with its sales total and transaction
 * count.
 */
using System;

namespace CalvaTra.Core.Modules.Sales.Invoices.Repositories.Models
{
    public record InvoiceTotalsByPeriod(DateTime PeriodStart, decimal TotalSales, long QtyTransactions);
}
