/*
 * Shape of each transaction that PlaidTransactions returns; Id and Name start empty, while check
 * number and merchant name may be null.
 */
using System;

namespace CalvaTra.Integrations.Hosted.Plaid.Models
{
    public class PlaidTransaction
    {
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string CheckNumber { get; set; }
        public DateTime Date { get; set; }
        public string MerchantName { get; set; }
        public decimal Amount { get; set; }
    }
}
