/*
 * Bundles a feature descriptor with a Type and its integration descriptors keyed by string; record
 * equality compares the dictionary by reference.
 */
using System;
using System.Collections.Generic;

using CalvaTra.API;

namespace CalvaTra.Core.Modules.Configuration.Integrations.Models
{
    public record FeatureInfo(IFeatureDescriptor Feature, Type Type, Dictionary<string, IIntegrationDescriptor> Integrations);
}
