/*
 * Configuration entry addressed by module, namespace and key, holding a string value plus the
 * BaseModel timestamps.
 */
namespace CalvaTra.DataModels.Configurations
{
    public class Configuration : BaseModel
    {
        public string? Id { get; set; }
        public string? Module { get; set; }
        public string? Namespace { get; set; }
        public string? Key { get; set; }
        public string? Value { get; set; }
    }
}
