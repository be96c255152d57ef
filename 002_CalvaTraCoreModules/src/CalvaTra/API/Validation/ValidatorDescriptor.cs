using System;

namespace CalvaTra.API.Validation
{
    /// <summary>
    /// A validator description given in code. isList says whether the validator runs while no
    /// configuration of it is stored, isAllowingMultipleValidators whether an administrator can
    /// switch it off; helpText is the explanation shown with it.
    /// </summary>
    public class ValidatorDescriptor : IValidatorDescriptor
    {
        public ValidatorDescriptor(string id, string description, Type configurationType = null,
            bool isList = true, bool isAllowingMultipleValidators = true, string field = null,
            string helpText = null)
        {
            Id = id;
            Description = description;
            ConfigurationType = configurationType;
            DefaultEnabled = isList;
            CanDisable = isAllowingMultipleValidators;
            Field = field;
            Explanation = helpText;
        }

        public string Id { get; }
        public string Description { get; }
        public string Explanation { get; }
        public string Field { get; }
        public Type ConfigurationType { get; }
        public bool DefaultEnabled { get; }
        public bool CanDisable { get; }
    }
}
