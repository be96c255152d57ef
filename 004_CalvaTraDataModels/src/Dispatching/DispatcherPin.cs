namespace CalvaTra.DataModels.Dispatching
{
    public class DispatcherPinConfiguration
    {
        public string? Id { get; set; }
        public string? UserId { get; set; }
        /// <summary>
        /// The kind of order the pin is for: "invoices", "work_orders" or "rentals".
        /// </summary>
        public string? Type { get; set; }
        public string? ColorId { get; set; }
        public DispatcherPinColor? Color { get; set; }
        public string? IconId { get; set; }
        public DispatcherPinIcon? Icon { get; set; }
    }

    public class DispatcherPinColor
    {
        public string? Id { get; set; }
    }

    public class DispatcherPinIcon
    {
        public string? Id { get; set; }
        public int Priority { get; set; }
    }
}
