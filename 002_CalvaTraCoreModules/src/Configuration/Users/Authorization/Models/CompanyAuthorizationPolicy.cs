/*
 * Plain data model linking a user to one company's authorization policy, with an enabled flag,
 * group IDs and a parent reference.
 */
using System;

namespace CalvaTra.Core.Modules.Configuration.Users.Authorization.Models;

public class CompanyAuthorizationPolicy
{
    /// <summary>
    /// UserId and ParentId have no initializer and stay null until assigned, unlike the other
    /// strings and GroupIds, which start empty.
    /// </summary>
    public string UserId { get; set; }
    public string CompanyId { get; set; } = string.Empty;
    public bool Enabled { get; set; }
    public string[] GroupIds { get; set; } = Array.Empty<string>();
    public string PolicyId { get; set; } = string.Empty;
    public string ParentId { get; set; }

    public PolicyType Type { get; set; }
}
