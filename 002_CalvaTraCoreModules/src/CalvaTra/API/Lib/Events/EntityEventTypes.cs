namespace CalvaTra.API.Lib.Events
{
    /// <summary>
    /// The kind of change an entity event reports.
    /// </summary>
    public enum EntityEventTypes
    {
        Insert,
        Update,
        Delete
    }
}
