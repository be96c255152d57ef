namespace CalvaTra.Core.Modules.Configuration.Integrations.Services.Models
{
    /// <summary>
    /// An integration with whether it is enabled and the environment it uses.
    /// </summary>
    public class IntegrationDetails
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public string FeatureId { get; set; }
        public bool IsEnabled { get; set; }
        public string DefaultEnvironment { get; set; }
    }
}
