using System;
namespace CalvaTra.Authorization.Attributes;
/// <summary>
/// Marks a class whose constant fields are policy ids, each described by the policy attributes.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PoliciesTreeAttribute : Attribute
{
}
