namespace CalvaTra.API.Validation
{
    /// <summary>
    /// Marks a model that validators read.
    /// </summary>
    public interface IValidatableModel
    {
    }
}
