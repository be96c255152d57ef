using System;

namespace CalvaTra.API.Validation.Attributes
{
    /// <summary>
    /// Describes the validator class it marks; the validator provider reads it as the validator's
    /// descriptor. isEditable says whether the validator runs while no configuration of it is
    /// stored, isAsync whether an administrator can switch it off. A validator with skipIfEmpty
    /// and no field is left out until it is configured with one. The states are those of the
    /// entity the validator is meant for, and users says whether users may add it themselves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ValidatorAttribute : Attribute, IValidatorDescriptor
    {
        public ValidatorAttribute(
            string identifier,
            string name = null,
            Type configurationType = null,
            bool isEditable = true,
            bool isAsync = true,
            string field = null,
            bool skipIfEmpty = false,
            string description = null,
            EntityState states = EntityState.New | EntityState.Existing | EntityState.Update | EntityState.Delete,
            bool users = true)
        {
            Id = identifier;
            Name = name;
            ConfigurationType = configurationType;
            IsEditable = isEditable;
            IsAsync = isAsync;
            Field = field;
            SkipIfEmpty = skipIfEmpty;
            Text = description;
            States = states;
            Users = users;
        }

        public ValidatorAttribute(string identifier, string description, string field, EntityState state)
            : this(identifier, null, field: field, description: description, states: state)
        {
        }

        public ValidatorAttribute(string identifier, string name, EntityState entityState, string field = null)
            : this(identifier, name, field: field, states: entityState)
        {
        }

        public ValidatorAttribute(string identifier, string name, bool mainValidator, string field = null)
            : this(identifier, name, field: field)
        {
            MainValidator = mainValidator;
        }

        public string Id { get; }
        public string Name { get; }
        public Type ConfigurationType { get; }
        public bool IsEditable { get; }
        public bool IsAsync { get; }
        public bool SkipIfEmpty { get; }
        public bool Users { get; }
        public bool MainValidator { get; }
        public string Field { get; set; }
        public EntityState States { get; set; }

        /// <summary>
        /// The states of the entity the validator is meant for, as States.
        /// </summary>
        public EntityState Entity
        {
            get => States;
            set => States = value;
        }

        private string Text { get; }

        /// <summary>
        /// The name when one is given, otherwise the description.
        /// </summary>
        public string Description => Name ?? Text;

        /// <summary>
        /// The description, when a name is given as well.
        /// </summary>
        public string Explanation => Name == null ? null : Text;

        public bool DefaultEnabled => IsEditable && !(SkipIfEmpty && Field == null);
        public bool CanDisable => IsAsync;
    }
}
