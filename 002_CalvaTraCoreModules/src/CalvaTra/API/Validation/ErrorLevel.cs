namespace CalvaTra.API.Validation
{
    /// <summary>
    /// Severity of a validation notice; only Error and above make a result invalid.
    /// </summary>
    public enum ErrorLevel
    {
        Warning,
        Error
    }
}
