/*
 * Always valid, and it carries no message.
 */
namespace CalvaTra.API.Validation
{
    public class ValidationSuccess : IValidationResult
    {
        public bool IsValid => true;
        public string Message => null;
    }
}
