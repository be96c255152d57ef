/*
 * Wraps a feature descriptor as a model. Each property reads through to the descriptor on every
 * access, and no value is copied when the object is built.
 */
using CalvaTra.API;

namespace CalvaTra.WebServer.Modules.Configuration.Integrations.Models
{
    public class Feature
    {
        private IFeatureDescriptor descriptor;

        public Feature(IFeatureDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }
        
        public string Id => descriptor.Id;
        public string Name => descriptor.Name;
        public string Description => descriptor.Description;
        public string Label => descriptor.Label;
        public bool AllowMultiple => descriptor.AllowMultiple;
    }
}
