namespace CalvaTra.Authorization.Models;
/// <summary>
/// A policy a user or group can be granted: its id, and the name and description shown for it.
/// </summary>
public class Policy
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
}
