/*
 * Holds the boolean answer of the LegacyServerDelete mutation as an immutable value, equal only to
 * another result of the same runtime type with the same flag.
 */
#nullable enable

using System;
using StrawberryShake;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.State
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class LegacyServerDeleteResult
        : global::System.IEquatable<LegacyServerDeleteResult>
        , global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteResult
    {
        /// <summary>
        /// Result of the LegacyServerDelete mutation: whether the server was deleted.
        /// </summary>
        public LegacyServerDeleteResult(
            bool legacyServerDelete)
        {
            LegacyServerDelete = legacyServerDelete;
        }

        /// <summary>
        /// Set only in the constructor; it is true when the server reports the deletion.
        /// </summary>
        public bool LegacyServerDelete { get; }

        public virtual bool Equals(LegacyServerDeleteResult? other)
        {
            if (other is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            if (other.GetType() != GetType())
            {
                return false;
            }

            // Compares the plain bool, so all results holding the same flag are equal.
            return LegacyServerDelete == other.LegacyServerDelete;
        }

        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            // Reached only after the null, reference and exact-type checks.
            return Equals((LegacyServerDeleteResult)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                // bool hashes to 1 or 0, so true gives 5 ^ 397 = 392 and false gives 5 ^ 0 = 5.
                hash ^= 397 * LegacyServerDelete.GetHashCode();
                return hash;
            }
        }
    }
}
