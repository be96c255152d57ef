using CalvaTra.Core.Modules.Configuration.Galaxy.State;
using System;
using System.CodeDom.Compiler;

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    /// <summary>
    /// What this server tells the licence server about itself when it asks for keys: its machine
    /// id, version, machine name and local companies.
    /// </summary>
    [GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class ServerInfoInput 
        : global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IServerInfoInputInfo , global::System.IEquatable<ServerInfoInput>
    {
        private string _value_machineId;
        private bool _set_machineId;

        private string _value_version;
        private bool _set_version;

        private string _value_name;
        private bool _set_name;

        private global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyInfoInput> _value_companies;
        private bool _set_companies;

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

            return Equals((ServerInfoInput)obj);
        }

        public virtual bool Equals(ServerInfoInput other)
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

            return MachineId.Equals(other.MachineId) && Version.Equals(other.Version) && Name.Equals(other.Name) && global::StrawberryShake.Internal.ComparisonHelper.SequenceEqual(Companies, other.Companies);
        }

        public override int GetHashCode()
        {
            int hash = 5;
            hash ^= 397 * MachineId.GetHashCode();
            hash ^= 397 * Version.GetHashCode();
            hash ^= 397 * Name.GetHashCode();
            foreach (var Companies_elm in Companies)
            {
                hash ^= 397 * Companies_elm.GetHashCode();
            }

            return hash;
        }

        public string MachineId
        {
            get => _value_machineId;
            set
            {
                _set_machineId = true;
                _value_machineId = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IServerInfoInputInfo.IsMachineIdSet => _set_machineId;

        public string Version
        {
            get => _value_version;
            set
            {
                _set_version = true;
                _value_version = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IServerInfoInputInfo.IsVersionSet => _set_version;

        public string Name
        {
            get => _value_name;
            set
            {
                _set_name = true;
                _value_name = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IServerInfoInputInfo.IsNameSet => _set_name;

        public global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyInfoInput> Companies
        {
            get => _value_companies;
            set
            {
                _set_companies = true;
                _value_companies = value;
            }
        }

        bool global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IServerInfoInputInfo.IsCompaniesSet => _set_companies;
    }
}
