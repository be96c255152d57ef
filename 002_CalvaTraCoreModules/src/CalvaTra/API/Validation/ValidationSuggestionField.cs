namespace CalvaTra.API.Validation
{
    /// <summary>
    /// One field and the value a suggestion gives it.
    /// </summary>
    public record ValidationSuggestionField(string FieldId, string Value);
}
