/*
 * Extends Policy with a parent ID, a policy type and a list of availability values.
 */
using System.Collections.Generic;
using CalvaTra.Authorization.Models;

namespace CalvaTra.Core.Modules.Configuration.Users.Authorization.Models;

public class ParentalPolicies : Policy
{
    public string ParentId { get; set; }
    public PolicyType Type { get; set; }
    /// <summary>
    /// No initializer, so AvailableOn is null until assigned.
    /// </summary>
    public List<string> AvailableOn { get; set; }
}
