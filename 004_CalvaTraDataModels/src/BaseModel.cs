/*
 * Base classes that add Added and Updated timestamps and, one level up, an optional name and
 * notes. Both timestamps are non-nullable, so an unset one holds DateTime.MinValue.
 */
using System;

namespace CalvaTra.DataModels
{
    public class BaseModel
    {
        public DateTime Added { get; set; }
        public DateTime Updated { get; set; }
    }

    public class BaseNamedModel : BaseModel
    {
        public string? Name { get; set; }
        public string? Notes { get; set; }
    }
}
