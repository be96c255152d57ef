namespace CalvaTra.WebServer.Data.ViewModels
{
    /// <summary>
    /// A zip code as the pages show it.
    /// </summary>
    public class ZipCodeVM
    {
        public string? Id { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
    }
}
