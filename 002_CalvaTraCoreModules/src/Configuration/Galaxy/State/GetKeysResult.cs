using System;
using System.Collections.Generic;
using StrawberryShake;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    /// <summary>
    /// Holds the keys list of a GetKeys response as an immutable value with structural equality.
    /// Two results are equal when their lists hold the same elements in sequence, and the hash
    /// combines the non-null elements.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GetKeysResult
        : global::System.IEquatable<GetKeysResult>
        , global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult
    {
        public GetKeysResult(
            global::System.Collections.Generic.IReadOnlyList<string?> machineKeysGenerate)
        {
            MachineKeysGenerate = machineKeysGenerate;
        }

        public global::System.Collections.Generic.IReadOnlyList<string?> MachineKeysGenerate { get; }

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a base one.
        /// </summary>
        public virtual bool Equals(GetKeysResult? other)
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

            return global::StrawberryShake.Internal.ComparisonHelper.SequenceEqual(MachineKeysGenerate, other.MachineKeysGenerate);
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

            return Equals((GetKeysResult)obj);
        }

        /// <summary>
        /// Each non-null element contributes 397 times its hash by XOR, starting from 5, and
        /// overflow wraps under unchecked. Because XOR ignores order and cancels pairs, ["a", "a"]
        /// hashes to 5 like an empty list, and null entries change nothing. Equals still tells
        /// these lists apart.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                foreach (string? MachineKeysGenerate_elm in MachineKeysGenerate)
                {
                    if (MachineKeysGenerate_elm != null)
                    {
                        hash ^= 397 * MachineKeysGenerate_elm.GetHashCode();
                    }
                }

                return hash;
            }
        }
    }
}
