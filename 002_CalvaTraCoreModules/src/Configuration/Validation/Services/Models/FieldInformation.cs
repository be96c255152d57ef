/*
 * Holds a field's id and type, and derives a title-cased display name from the id, e.g.
 * "createdAt" becomes "Created At".
 */
using Humanizer;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

public class FieldInformation
{
    public string Id { get; set; } = string.Empty;
    public string Name => Id.Humanize().Titleize();
    public string Type { get; set; } = string.Empty;
}
