/*
 * Describes an entity for validation configuration: its id, display name, CLR type, properties
 * left out, and an optional user-defined validator type.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

public class EntityDefinition
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public Type? EntityType { get; set; }
    public IList<string>? ExcludeProperties { get; set; }
    public Type? UserDefinedValidatorType { get; set; }
}
