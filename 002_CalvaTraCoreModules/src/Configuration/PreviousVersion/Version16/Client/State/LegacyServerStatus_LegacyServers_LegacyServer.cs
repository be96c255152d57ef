/*
 * Immutable value types for one legacy server in the LegacyServerStatus query: the outer type
 * pairs the server's id with its service object, and the inner type holds whether that service is
 * running. Equality requires the same runtime type and equal fields, and it passes into the
 * service object's own Equals. The hash XORs 397 times each field's hash into a seed of 5.
 */
#nullable enable

using System;
using StrawberryShake;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.State
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class LegacyServerStatus_LegacyServers_LegacyServer
        : global::System.IEquatable<LegacyServerStatus_LegacyServers_LegacyServer>
        , global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatus_LegacyServers
    {
        /// <summary>
        /// One legacy server of the previous release, with the state of its service.
        /// </summary>
        public LegacyServerStatus_LegacyServers_LegacyServer(
            string id,
            global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatus_LegacyServers_Service service)
        {
            Id = id;
            Service = service;
        }

        /// <summary>
        /// Compared ordinally and case-sensitively in Equals; expected to be non-null, since Equals
        /// and GetHashCode call it directly.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Typed as the interface, so Equals uses whatever the concrete object implements; the
        /// class below compares only IsRunning.
        /// </summary>
        public global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatus_LegacyServers_Service Service { get; }

        public virtual bool Equals(LegacyServerStatus_LegacyServers_LegacyServer? other)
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

            // Both fields must match: the same id with a different running state is a different
            // value.
            return (Id.Equals(other.Id))
                && Service.Equals(other.Service);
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

            return Equals((LegacyServerStatus_LegacyServers_LegacyServer)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                hash ^= 397 * Id.GetHashCode();
                // For a running service the inner hash is 392, so this step XORs in 397 * 392 =
                // 155624.
                hash ^= 397 * Service.GetHashCode();
                return hash;
            }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class LegacyServerStatus_LegacyServers_Service_ServerService
        : global::System.IEquatable<LegacyServerStatus_LegacyServers_Service_ServerService>
        , global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatus_LegacyServers_Service
    {
        /// <summary>
        /// Holds only the running flag; the server's id lives in the outer type.
        /// </summary>
        public LegacyServerStatus_LegacyServers_Service_ServerService(
            bool isRunning)
        {
            IsRunning = isRunning;
        }

        public bool IsRunning { get; }

        public virtual bool Equals(LegacyServerStatus_LegacyServers_Service_ServerService? other)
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

            // Equal whenever both flags match and the runtime types are the same.
            return IsRunning == other.IsRunning;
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

            // The cast follows the exact-type check, so it cannot throw.
            return Equals((LegacyServerStatus_LegacyServers_Service_ServerService)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                // true hashes to 1 and false to 0, giving 392 for a running service and 5 for a
                // stopped one.
                hash ^= 397 * IsRunning.GetHashCode();
                return hash;
            }
        }
    }
}
