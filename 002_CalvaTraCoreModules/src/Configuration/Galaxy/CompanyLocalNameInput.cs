using CalvaTra.Core.Modules.Configuration.Galaxy.State;
using System;
using System.CodeDom.Compiler;

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    [GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class CompanyLocalNameInput 
        : global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyLocalNameInputInfo , global::System.IEquatable<CompanyLocalNameInput>
    {
        private global::System.Nullable<global::System.Guid> _value_id;
        private bool _set_id;

        private string? _value_localName;
        private bool _set_localName;

        private global::System.Nullable<global::System.Guid> _value_localId;
        private bool _set_localId;

        public override bool Equals(object obj)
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

            return Equals((CompanyLocalNameInput)obj);
        }

        public virtual bool Equals(CompanyLocalNameInput other)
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

            return (!Id.HasValue && !other.Id.HasValue || (Id.HasValue && Id.Equals(other.Id))) && (((object.ReferenceEquals(LocalName, null) && object.ReferenceEquals(other.LocalName, null)) || (!object.ReferenceEquals(LocalName, null) && LocalName.Equals(other.LocalName))) && (!LocalId.HasValue && !other.LocalId.HasValue || (LocalId.HasValue && LocalId.Equals(other.LocalId))));
        }

        public override int GetHashCode()
        {
            int hash = 5;
            if (Id.HasValue)
            {
                hash ^= 397 * Id.GetHashCode();
            }

            if (!(LocalName is null))
            {
                hash ^= 397 * LocalName.GetHashCode();
            }
            if (LocalId.HasValue)
            {
                hash ^= 397 * LocalId.GetHashCode();
            }
            return hash;
        }

        public global::System.Nullable<global::System.Guid> Id
        {
            get => _value_id;
            set
            {
                _set_id = true;
                _value_id = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyLocalNameInputInfo.IsIdSet => _set_id;

        public string? LocalName
        {
            get => _value_localName;
            set
            {
                _set_localName = true;
                _value_localName = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyLocalNameInputInfo.IsLocalNameSet => _set_localName;

        public global::System.Nullable<global::System.Guid> LocalId
        {
            get => _value_localId;
            set
            {
                _set_localId = true;
                _value_localId = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyLocalNameInputInfo.IsLocalIdSet => _set_localId;
    }
}
