/*
 * Holds one feature's descriptor values, set once in the constructor. The static FeatureDescriptor
 * property on each service interface builds a new one, with fixed values, every time it is read.
 */
namespace CalvaTra.API
{
    public class FeatureDescriptor : IFeatureDescriptor
    {
        public FeatureDescriptor(string id, string name, string description, string label, bool allowMultiple)
        {
            Id = id;
            Name = name;
            Description = description;
            Label = label;
            AllowMultiple = allowMultiple;
        }

        public string Id { get; }
        public string Name { get; }
        public string Description { get; }
        public string Label { get; }
        public bool AllowMultiple { get; }
    }
}
