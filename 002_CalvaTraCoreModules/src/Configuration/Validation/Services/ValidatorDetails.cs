/*
 * Pairs a validator's Type with its descriptor in one immutable value.
 */
using System;
using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services
{
    /// <summary>
    /// Record equality compares both members.
    /// </summary>
    public record ValidatorDetails(
         Type Validator,
         IValidatorDescriptor Descriptor);
}
