/*
 * Tags a class or field with one name string, copied into Name without checks.
 */
using System;
namespace CalvaTra.Authorization.Attributes;
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class PolicyNameAttribute : Attribute
{
    public string Name { get; set; }
    public PolicyNameAttribute(string name)
    {
        Name = name;
    }
}
