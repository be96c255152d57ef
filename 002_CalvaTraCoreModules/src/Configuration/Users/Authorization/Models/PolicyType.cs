namespace CalvaTra.Core.Modules.Configuration.Users.Authorization.Models;

/// <summary>
/// A granted policy is either a named policy or the right to run a report.
/// </summary>
public enum PolicyType
{
    Policy,
    Report
}
