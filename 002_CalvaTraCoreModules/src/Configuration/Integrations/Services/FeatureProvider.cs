using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvaTra.API;
using CalvaTra.Core.Lib;
using CalvaTra.Core.Modules.Configuration.Integrations.Models;
using CalvaTra.Core.Modules.Configuration.Integrations.Services.Models;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Services
{
    /// <summary>
    /// The features and integrations of the program's assemblies. An integration is a class with
    /// public static IntegrationDescriptor and FeatureDescriptor properties; its feature's service
    /// type is the interface it implements that declares the FeatureDescriptor, or the class
    /// itself when none does. The assemblies are scanned once, when the provider is built.
    /// </summary>
    public class FeatureProvider
    {
        public IEnumerable<LoadedFeature> LoadedFeatures { get; }

        public FeatureProvider()
        {
            var features = new Dictionary<string, FeatureInfo>();

            foreach (var assembly in ReflectionHelpers.GetAssemblies())
            {
                foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
                {
                    var integrationProperty = type.GetProperty("IntegrationDescriptor", BindingFlags.Public | BindingFlags.Static);
                    var featureProperty = type.GetProperty("FeatureDescriptor", BindingFlags.Public | BindingFlags.Static);
                    if (integrationProperty == null || featureProperty == null ||
                        !typeof(IIntegrationDescriptor).IsAssignableFrom(integrationProperty.PropertyType) ||
                        !typeof(IFeatureDescriptor).IsAssignableFrom(featureProperty.PropertyType))
                    {
                        continue;
                    }

                    var integration = (IIntegrationDescriptor)integrationProperty.GetValue(null);
                    var feature = (IFeatureDescriptor)featureProperty.GetValue(null);

                    if (!features.TryGetValue(feature.Id, out var info))
                    {
                        var serviceType = type.GetInterfaces().FirstOrDefault(i =>
                            i.GetProperty("FeatureDescriptor", BindingFlags.Public | BindingFlags.Static) != null) ?? type;
                        info = new FeatureInfo(feature, serviceType, new Dictionary<string, IIntegrationDescriptor>());
                        features.Add(feature.Id, info);
                    }

                    info.Integrations[integration.Id] = integration;
                }
            }

            LoadedFeatures = features.Values.Select(f => new LoadedFeature(f)).ToList();
        }

        /// <summary>
        /// Null when no loaded feature has the id.
        /// </summary>
        public LoadedFeature GetFeature(string featureId)
        {
            return LoadedFeatures.FirstOrDefault(f => f.Feature.Id == featureId);
        }

        public LoadedFeature GetRequiredFeature(string featureId)
        {
            return GetFeature(featureId) ?? throw new Exception("The specified feature could not be found.");
        }
    }
}
