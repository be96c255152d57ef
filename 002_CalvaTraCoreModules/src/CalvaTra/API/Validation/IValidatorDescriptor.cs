using System;

namespace CalvaTra.API.Validation
{
    /// <summary>
    /// Describes a validator. A null Field means the field is chosen when the validator is
    /// configured.
    /// </summary>
    public interface IValidatorDescriptor
    {
        string Id { get; }
        string Description { get; }
        string Explanation { get; }
        string Field { get; }
        Type ConfigurationType { get; }

        /// <summary>
        /// The validator runs while no configuration of it is stored.
        /// </summary>
        bool DefaultEnabled { get; }

        bool CanDisable { get; }
    }
}
