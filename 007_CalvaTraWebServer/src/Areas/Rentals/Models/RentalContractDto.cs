namespace CalvaTra.WebServer.Areas.Rentals.Models
{
    /// <summary>
    /// A rental contract as its pages and the scheduler show it.
    /// </summary>
    public class RentalContractDto
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Notes { get; set; }
        public string? HtmlLayout { get; set; }
        public string? BillCode { get; set; }
    }
}
