using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaTra.Core.Modules.Configuration.Search.Api
{
    /// <summary>
    /// One indexable field of an entity. A plain field reads its text with Getter; a field with
    /// children reads the child entities with ChildGetter and indexes their fields from Children.
    /// </summary>
    public class FieldDefinition
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool DefaultEnabled { get; set; } = true;
        public Func<object, string> Getter { get; set; }
        public Func<object, IEnumerable<object>> ChildGetter { get; set; }
        public Dictionary<string, FieldDefinition> Children { get; set; }

        /// <summary>
        /// The digits of a phone number alone, e.g. "(555) 123-4567" gives "5551234567".
        /// </summary>
        public static string GetCleanPhone(string phone)
        {
            return phone == null ? null : new string(phone.Where(char.IsDigit).ToArray());
        }
    }
}
