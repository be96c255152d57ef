using System;

namespace CalvaTra.Core.Modules.Configuration.Configuration
{
    /// <summary>
    /// A configuration key that equals any other key with the same module, namespace, id and key,
    /// so it can be looked up in dictionaries and lists.
    /// </summary>
    public abstract class BaseEquatableConfigKey : IConfigKey, IEquatable<BaseEquatableConfigKey>
    {
        public abstract string Module { get; }
        public abstract string Namespace { get; }
        public string Id { get; set; }
        public abstract string Key { get; }

        public bool Equals(BaseEquatableConfigKey other)
        {
            if (other is null)
                return false;

            return Module == other.Module && Namespace == other.Namespace && Id == other.Id && Key == other.Key;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BaseEquatableConfigKey);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Module, Namespace, Id, Key);
        }
    }
}
