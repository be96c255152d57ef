using System;

namespace CalvaTra.Core.Lib.Exceptions
{
    /// <summary>
    /// Thrown when no entity of the named kind has the given key.
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string entityName, object key)
            : base($"{entityName} '{key}' was not found.")
        {
        }
    }
}
