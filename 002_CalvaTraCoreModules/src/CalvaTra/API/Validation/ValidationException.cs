using System;

namespace CalvaTra.API.Validation
{
    /// <summary>
    /// Stands for a validator that threw: it fails the validation with the exception's message.
    /// </summary>
    public class ValidationException : ValidationError
    {
        public ValidationException(Exception exception, IValidator validator, string field)
            : base($"Validator '{validator.GetType().Name}' failed: {exception.Message}", field)
        {
            Exception = exception;
            Validator = validator;
        }

        public Exception Exception { get; }
        public IValidator Validator { get; }
    }
}
