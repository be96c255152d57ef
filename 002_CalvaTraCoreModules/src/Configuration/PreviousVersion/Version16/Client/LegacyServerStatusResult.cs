/*
 * Holds the response of the legacy-server status query as a read-only list of server entries, and
 * gives it value equality. Two results are equal when they have the same runtime type and their
 * lists hold equal items in the same order. The hash code folds in each item's hash so that it
 * stays consistent with that equality.
 */
#nullable enable

using System;
using System.Collections.Generic;
using StrawberryShake;
using StrawberryShake.Transport.Http;
using StrawberryShake.Transport.WebSockets;
using StrawberryShake.Serialization;
using StrawberryShake.Json;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class LegacyServerStatusResult
        : global::System.IEquatable<LegacyServerStatusResult>
        , ILegacyServerStatusResult
    {
        /// <summary>
        /// Stores the list reference as it is given; no copy is made here and no null check is
        /// done.
        /// </summary>
        public LegacyServerStatusResult(
            global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatus_LegacyServers> legacyServers)
        {
            LegacyServers = legacyServers;
        }

        /// <summary>
        /// The server entries in the order the response listed them.
        /// </summary>
        public global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatus_LegacyServers> LegacyServers { get; }

        /// <summary>
        /// Checks run from cheapest to most costly: null, then the same reference, then an exact
        /// type match, and finally a comparison of the lists.
        /// </summary>
        public virtual bool Equals(LegacyServerStatusResult? other)
        {
            if (other is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Requires the exact runtime type, so an object of a derived type never equals a base
            // LegacyServerStatusResult that holds the same list.
            if (other.GetType() != GetType())
            {
                return false;
            }

            // SequenceEqual takes order into account, so two lists holding the same items in a
            // different order are not equal.
            return
                global::StrawberryShake.Internal.ComparisonHelper.SequenceEqual(LegacyServers, other.LegacyServers)
                && true;
        }

        /// <summary>
        /// Applies the same null, reference and type checks before handing off to the typed Equals.
        /// </summary>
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

            return Equals((LegacyServerStatusResult)obj);
        }

        /// <summary>
        /// Starts from 5 and XORs in 397 times each item's hash. For one item with hash 1, this
        /// gives 5 ^ 397 = 392. XOR ignores order, so lists that are equal under SequenceEqual
        /// always produce the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Unchecked lets 397 * item hash wrap around instead of throwing when it overflows.
            unchecked
            {
                int hash = 5;
                foreach (global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatus_LegacyServers item in LegacyServers)
                {
                    hash ^= 397 * item.GetHashCode();
                }

                return hash;
            }
        }
    }
}
