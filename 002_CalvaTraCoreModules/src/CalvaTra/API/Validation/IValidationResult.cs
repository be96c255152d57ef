/*
 * The outcome of one validator: whether it passed, and its message.
 */
namespace CalvaTra.API.Validation
{
    public interface IValidationResult
    {
        bool IsValid { get; }
        string Message { get; }
    }
}
