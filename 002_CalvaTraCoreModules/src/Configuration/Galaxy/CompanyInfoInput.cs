using CalvaTra.Core.Modules.Configuration.Galaxy.State;
using System;
using System.CodeDom.Compiler;

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    [GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class CompanyInfoInput 
        : global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyInfoInputInfo , global::System.IEquatable<CompanyInfoInput>
    {
        private global::System.Guid _value_id;
        private bool _set_id;

        private string _value_name;
        private bool _set_name;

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

            return Equals((CompanyInfoInput)obj);
        }

        public virtual bool Equals(CompanyInfoInput other)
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

            return Id.Equals(other.Id) && Name.Equals(other.Name);
        }

        public override int GetHashCode()
        {
            return 5 ^ 397 * Id.GetHashCode() ^ 397 * Name.GetHashCode();
        }

        public global::System.Guid Id
        {
            get => _value_id;
            set
            {
                _set_id = true;
                _value_id = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyInfoInputInfo.IsIdSet => _set_id;

        public string Name
        {
            get => _value_name;
            set
            {
                _set_name = true;
                _value_name = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyInfoInputInfo.IsNameSet => _set_name;
    }
}
