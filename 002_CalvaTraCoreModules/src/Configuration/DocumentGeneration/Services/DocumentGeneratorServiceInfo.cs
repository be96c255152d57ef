/*
 * Groups an entity type, its document generator service type and a
 * DocumentGeneratorServiceAttribute instance into one immutable record.
 */
using System;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Attributes;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    public record DocumentGeneratorServiceInfo(
        Type       Entity,
        Type       Service,
        DocumentGeneratorServiceAttribute Attribute);

}
