using System;

namespace CalvaTra.API.Validation
{
    /// <summary>
    /// What is happening to an entity. The names that mean the same thing share one value, so a
    /// validator declared for Added also runs for an entity its service marks New or Create.
    /// </summary>
    [Flags]
    public enum EntityState
    {
        New = 1,
        NEW = New,
        Add = New,
        Added = New,
        Create = New,

        Existing = 2,
        EXISTING = Existing,
        Default = Existing,
        Found = Existing,
        Read = Existing,
        View = Existing,

        Update = 4,
        Modified = Update,

        Delete = 8,
        Deleted = Delete,
        Removed = Delete,

        /// <summary>
        /// A new entity, or an existing one before or while it is edited.
        /// </summary>
        BeforeEditOrAdded = New | Existing | Update
    }
}
