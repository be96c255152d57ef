namespace CalvaTra.API.Lib.ActionResults
{
    /// <summary>
    /// Marks a validate result of which several are kept under one field id, one per line.
    /// </summary>
    public interface IValidateMultiResult
    {
    }
}
