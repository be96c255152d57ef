using System.Threading.Tasks;

namespace CalvaTra.API.Validation
{
    /// <summary>
    /// Marks a validator class; the validator provider finds every concrete implementation.
    /// </summary>
    public interface IValidator
    {
    }

    /// <summary>
    /// Checks one model of type <typeparamref name="TModel"/> in a context of type
    /// <typeparamref name="TContext"/>. The field is the one the validator is configured for, and
    /// config is the stored configuration, or null.
    /// </summary>
    public interface IValidator<TModel, TContext> : IValidator
        where TContext : IValidationContext
    {
        Task<IValidationResult> Validate(TModel data, TContext context, string field, object config);
    }

    /// <summary>
    /// A validator that takes a typed configuration of type <typeparamref name="TConfig"/>.
    /// </summary>
    public interface IValidator<TModel, TContext, TConfig> : IValidator<TModel, TContext>
        where TContext : IValidationContext
    {
        Task<IValidationResult> Validate(TModel data, TContext context, string field, TConfig config);
    }

    /// <summary>
    /// A validator that can check a configuration before it is stored.
    /// </summary>
    public interface IConfigurationValidationValidator<TContext, TConfig>
        where TContext : IValidationContext
    {
        IValidationResult ValidateConfig(TConfig configuration, TContext context, string field);
    }
}
