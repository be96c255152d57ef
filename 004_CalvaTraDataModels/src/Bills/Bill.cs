/*
 * Bill records and related shapes: a bill that refers to a vendor, a job and a purchase order;
 * bill detail lines numbered by LineNum; modified and posted bill forms; and accounts-payable
 * checks that carry only an id.
 */
namespace CalvaTra.DataModels.Bills
{
    public class Bill
    {
        public long Id { get; set; }
        public string? VendorId { get; set; }
        public string? JobId { get; set; }
        /// <summary>
        /// PoId is a non-nullable long, so a bill with no purchase order holds 0 rather than null.
        /// </summary>
        public long PoId { get; set; }
        public string? ShipToCode { get; set; }
    }

    public class BillDetail
    {
        public long Id { get; set; }
        public long LineNum { get; set; }
        public string? Description { get; set; }
        public string? Location { get; set; }
    }

    public class BillModified
    {
        public string? Id { get; set; }
    }

    public class BillPosted
    {
        public long Id { get; set; }
    }

    public class AccountsPayableCheck
    {
        public string? Id { get; set; }
    }
}
