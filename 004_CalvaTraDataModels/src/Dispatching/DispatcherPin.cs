namespace CalvaTra.DataModels.Dispatching
{
    public class DispatcherPinConfiguration
    {
        public string? Id { get; set; }
        public string? UserId { get; set; }
        public string? Color { get; set; }
        public string? Icon { get; set; }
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
