/*
 * Attaches one description string to a class or field, kept unvalidated in the settable Name
 * property.
 */
using System;
namespace CalvaTra.Authorization.Attributes;
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class PolicyDescriptionAttribute : Attribute
{
    public string Name { get; set; }
    public PolicyDescriptionAttribute(string name)
    {
        Name = name;
    }
}
