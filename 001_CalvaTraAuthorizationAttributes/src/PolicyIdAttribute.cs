/*
 * Tags a class or field with one id string; the constructor stores it as given, even null.
 */
using System;
namespace CalvaTra.Authorization.Attributes;
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class PolicyIdAttribute : Attribute
{
    public string Name { get; set; }
    public PolicyIdAttribute(string name)
    {
        Name = name;
    }
}
