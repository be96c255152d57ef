/*
 * Runs validation rules written as DynamicExpresso expressions against a model. A new interpreter
 * is built for every call, with case-insensitive and late-binding options, and the subclass then
 * adds its own variables through ConfigureInterpreter. Validate evaluates the validation
 * expression, and when it is false it evaluates the message expression to get the error text,
 * falling back to "Invalid value". ValidateConfig checks a configuration ahead of use by running
 * both expressions against a default-constructed model.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Validators.Models;
using DynamicExpresso;
using Humanizer;

namespace CalvaTra.Core.Modules.Configuration.Validation.Validators
{
    public abstract class UserDefinedValidatorBase<TModel, TContext> : IValidator<TModel, TContext, UserDefinedValidatorConfig>, IConfigurationValidationValidator<TContext, UserDefinedValidatorConfig>
        where TContext : IValidationContext
        where TModel : IValidatableModel
    {
        /// <summary>
        /// Subclasses use this hook to expose the model, the context and the field to the
        /// expressions.
        /// </summary>
        protected abstract void ConfigureInterpreter(Interpreter interpreter, TModel data, TContext context, string field);

        protected static IValidatorDescriptor Descriptor => new ValidatorDescriptor("expression", "Expression Validation Rule", typeof(UserDefinedValidatorConfig), isList: false, isAllowingMultipleValidators: true, helpText: "Enter a C# expression that returns true or false for the validation expression and returns a string from the message expression.");

        public Task<IValidationResult> Validate(TModel data, TContext context, string field, object config = null)
        {
            // The dynamic cast binds at runtime, so a UserDefinedValidatorConfig argument reaches
            // the typed overload below.
            return Validate(data, context, field, (dynamic)config);
        }

        public Task<IValidationResult> Validate(
            TModel data,
            TContext context,
            string field,
            UserDefinedValidatorConfig config)
        {
            if (config?.ValidationExpression == null)
                return Task.FromResult<IValidationResult>(new ValidationSuccess());

            var interpreter = GetInterpreter(data, context, field);

            bool evalIsValid;

            // Leading and trailing '=' and spaces are removed, so "= Age > 18" is evaluated as
            // "Age > 18". An exception from this evaluation is not caught here and passes to the
            // caller.
            evalIsValid = interpreter.Eval<bool>(config.ValidationExpression.Trim('=', ' '));

            if (evalIsValid == true)
                return Task.FromResult<IValidationResult>(new ValidationSuccess());

            string message = null;

            if (config.MessageExpression != null)
            {
                try
                {
                    // Here only '=' is trimmed, and any evaluation error is swallowed, so the
                    // generic message is used instead.
                    message = interpreter.Eval<string>(config.MessageExpression.Trim('='));
                }
                catch (Exception)
                { }
            }

            return Task.FromResult<IValidationResult>(new ValidationError(message ?? "Invalid value"));
        }

        public IValidationResult ValidateConfig(UserDefinedValidatorConfig configuration, TContext context, string field)
        {
            if (configuration == null)
                return new ValidationError("Configuration is required");

            // Humanize and Titleize turn a property name such as ValidationExpression into
            // "Validation Expression" for the error text.
            var validationExpressionField = nameof(configuration.ValidationExpression).Humanize().Titleize();
            var messageExpressionField = nameof(configuration.MessageExpression).Humanize().Titleize();

            if (configuration.ValidationExpression == null)
                return new ValidationError("The " + validationExpressionField + " field is required");

            // TModel must have a public parameterless constructor, and the expressions actually
            // run against its default property values.
            var model = Activator.CreateInstance<TModel>();
            var interpreter = GetInterpreter(model, context, field);

            try
            {
                // The result is discarded; only whether evaluation throws matters, and the
                // exception message is passed back to the user.
                interpreter.Eval<bool>(configuration.ValidationExpression.Trim('='));
            }
            catch (Exception ex)
            {
                return new ValidationError("Invalid " + validationExpressionField + ": " + ex.Message);
            }

            if (configuration.MessageExpression == null)
                return new ValidationSuccess();

            try
            {
                interpreter.Eval<string>(configuration.MessageExpression.Trim('='));
            }
            catch (Exception ex)
            {
                return new ValidationError("Invalid " + messageExpressionField + ": " + ex.Message);
            }

            return new ValidationSuccess();
        }

        /// <summary>
        /// Every call gets a new interpreter, so variables set for one model do not carry over to
        /// another.
        /// </summary>
        Interpreter GetInterpreter(TModel data, TContext context, string field)
        {
            var interpreter = new Interpreter(InterpreterOptions.DefaultCaseInsensitive | InterpreterOptions.LateBindObject);
            ConfigureInterpreter(interpreter, data, context, field);
            return interpreter;
        }
    }
}
