/*
 * Carries one configuration property of a validator as an id, display label, type name and string
 * value.
 */
namespace CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

public class ValidationConfigField
{
    public string Id { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string? Value { get; set; }
}
