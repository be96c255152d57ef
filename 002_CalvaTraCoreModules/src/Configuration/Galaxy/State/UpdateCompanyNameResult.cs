/*
 * Holds the UpdateCompanyName outcome in two forms. UpdateCompanyNameResult is the result compared
 * by value, and UpdateCompanyNameResultInfo carries the same flag together with the entity ids and
 * store version that the builder passes in. Equality demands the same runtime type and the same
 * flag.
 */
using System;
using System.Collections.Generic;
using StrawberryShake;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class UpdateCompanyNameResult
        : global::System.IEquatable<UpdateCompanyNameResult>
        , global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult
    {
        public UpdateCompanyNameResult(
            bool companyLocalNameUpdate)
        {
            CompanyLocalNameUpdate = companyLocalNameUpdate;
        }

        public bool CompanyLocalNameUpdate { get; }

        public virtual bool Equals(UpdateCompanyNameResult? other)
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

            // Only the flag is compared, so any two results of the same type with equal flags are
            // equal.
            return CompanyLocalNameUpdate == other.CompanyLocalNameUpdate;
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

            return Equals((UpdateCompanyNameResult)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                // Example: true hashes to 1, giving 5 ^ 397 = 392; false hashes to 0, so the hash
                // stays 5.
                hash ^= 397 * CompanyLocalNameUpdate.GetHashCode();
                return hash;
            }
        }
    }

    /// <summary>
    /// Holds the parsed UpdateCompanyName data with a version.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class UpdateCompanyNameResultInfo
        : global::StrawberryShake.IOperationResultDataInfo
    {
        private readonly global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> _entityIds;
        /// <summary>
        /// The builder sets this from the entity store's snapshot version at build time.
        /// </summary>
        private readonly ulong _version;
        public UpdateCompanyNameResultInfo(
            bool companyLocalNameUpdate,
            global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> entityIds,
            ulong version)
        {
            CompanyLocalNameUpdate = companyLocalNameUpdate;
            // Entity ids must not be null; the builder passes an empty set for this result.
            _entityIds = entityIds ?? throw new global::System.ArgumentNullException(nameof(entityIds));
            _version = version;
        }

        public bool CompanyLocalNameUpdate { get; }
        public global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> EntityIds => _entityIds;

        public ulong Version => _version;

        /// <summary>
        /// Returns a new info in which only the version changes; the flag and the same entity id
        /// collection instance are carried over, so this object stays unchanged.
        /// </summary>
        public global::StrawberryShake.IOperationResultDataInfo WithVersion(ulong version)
        {
            return new UpdateCompanyNameResultInfo(
                CompanyLocalNameUpdate, _entityIds, version);
        }
    }
}
