using System;

namespace CalvaTra.Core.Modules.Configuration.Users
{
    /// <summary>
    /// Thrown when a user is owned by another server and cannot be deleted.
    /// </summary>
    public class OwnedByAnotherServerException : ApplicationException
    {
        /// <inheritdoc />
        public OwnedByAnotherServerException(string message) : base(message) { }

        /// <inheritdoc />
        public OwnedByAnotherServerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
