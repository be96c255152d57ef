using System;
namespace CalvaTra.Authorization.Attributes;
/// <summary>
/// Unlike the field-targeting attributes beside it, this one applies to classes and properties.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
public class PolicyModuleAttribute : Attribute
{
    public string Name { get; set; }
    public PolicyModuleAttribute(string name)
    {
        Name = name;
    }
}
