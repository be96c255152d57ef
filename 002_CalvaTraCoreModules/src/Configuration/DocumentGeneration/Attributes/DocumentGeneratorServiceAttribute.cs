/*
 * Marks a class as a document generator service. An optional description can be passed in and is
 * exposed read-only, defaulting to null.
 */
using System;
#nullable enable

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DocumentGeneratorServiceAttribute : Attribute
    {
        public string? Description { get;  }
        
        public DocumentGeneratorServiceAttribute(string? description = null)
        {
            Description = description;
        }
    }
}
