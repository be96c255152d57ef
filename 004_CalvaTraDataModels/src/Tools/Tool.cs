/*
 * A tool record that carries only a nullable string key.
 */
namespace CalvaTra.DataModels.Tools
{
    public class Tool
    {
        public string? Id { get; set; }
    }
}
