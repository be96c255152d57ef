/*
 * Two immutable result types for the CompanyDelete mutation: CompanyDeleteResult wraps the
 * returned object, and CompanyDelete_CompanyDelete_CompanyDeleteStatus carries the deleted
 * company's id. Both compare by value through IEquatable and treat null and other runtime types as
 * unequal. Each hashes its field as 5 XOR 397 times the field's hash.
 */
#nullable enable

using System;
using StrawberryShake;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.State
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class CompanyDeleteResult
        : global::System.IEquatable<CompanyDeleteResult>
        , global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteResult
    {
        /// <summary>
        /// Result of the CompanyDelete mutation: the company the server deleted.
        /// </summary>
        public CompanyDeleteResult(
            global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDelete_CompanyDelete companyDelete)
        {
            CompanyDelete = companyDelete;
        }

        /// <summary>
        /// Set only by the constructor; Equals and GetHashCode call it directly, so it is expected
        /// to be non-null.
        /// </summary>
        public global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDelete_CompanyDelete CompanyDelete { get; }

        public virtual bool Equals(CompanyDeleteResult? other)
        {
            if (other is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Comparing exact runtime types means a subclass instance never equals a base
            // instance, even when their fields are equal.
            if (other.GetType() != GetType())
            {
                return false;
            }

            // Delegates to the nested object's own Equals, so two results are equal when their
            // status objects are equal.
            return (CompanyDelete.Equals(other.CompanyDelete));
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

            // The cast cannot fail because the runtime types were just checked.
            return Equals((CompanyDeleteResult)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                // unchecked lets the multiplication wrap instead of throwing in a checked context;
                // equal CompanyDelete values give equal hashes, as Equals requires.
                hash ^= 397 * CompanyDelete.GetHashCode();
                return hash;
            }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class CompanyDelete_CompanyDelete_CompanyDeleteStatus
        : global::System.IEquatable<CompanyDelete_CompanyDelete_CompanyDeleteStatus>
        , global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDelete_CompanyDelete
    {
        public CompanyDelete_CompanyDelete_CompanyDeleteStatus(
            string companyId)
        {
            CompanyId = companyId;
        }

        /// <summary>
        /// The deleted company's id; it is non-nullable and used directly in Equals and
        /// GetHashCode.
        /// </summary>
        public string CompanyId { get; }

        public virtual bool Equals(CompanyDelete_CompanyDelete_CompanyDeleteStatus? other)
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

            // string.Equals here is ordinal and case-sensitive, so ids that differ only in case
            // are unequal.
            return (CompanyId.Equals(other.CompanyId));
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

            // Runs the same null, reference and type checks as above before the typed comparison.
            return Equals((CompanyDelete_CompanyDelete_CompanyDeleteStatus)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                hash ^= 397 * CompanyId.GetHashCode();
                return hash;
            }
        }
    }
}
