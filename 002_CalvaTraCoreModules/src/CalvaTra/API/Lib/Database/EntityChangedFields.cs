using System.Collections.Generic;
using System.Linq;

namespace CalvaTra.API.Lib.Database
{
    /// <summary>
    /// The changed fields of an entity by property name, each with its old and new value.
    /// </summary>
    public class EntityChangedFields : Dictionary<string, (object OldValue, object NewValue)>
    {
        public void Add(string field, object oldValue, object newValue)
        {
            this[field] = (oldValue, newValue);
        }

        /// <summary>
        /// True when any of the given fields changed.
        /// </summary>
        public bool AnyKeys(params string[] fields)
        {
            return fields.Any(ContainsKey);
        }
    }
}
