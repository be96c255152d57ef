namespace CalvaTra.API.Lib.ActionResults
{
    /// <summary>
    /// The outcome of validating and saving an entity; Data is null when it was not saved.
    /// </summary>
    public class SaveResult<TData, TResult> : ValidateResult<TData, TResult>
        where TResult : IGetResult<TData>
    {
    }
}
