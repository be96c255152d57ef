/*
 * An integration record known only by a nullable string Id.
 */
namespace CalvaTra.DataModels.Integrations
{
    public class Integration
    {
        public string? Id { get; set; }
    }
}
