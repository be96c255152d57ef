using System;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.DocumentGenerationAttributes
{
    /// <summary>
    /// Marks a document generator (an IDocumentGenerator of an entity) with its id, the type of its
    /// configuration, if it takes one, and whether it is on while nothing is stored for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DocumentGeneratorAttribute : Attribute
    {
        public string Id { get; }
        public Type ConfigurationType { get; }
        public bool DefaultEnabled { get; }

        public DocumentGeneratorAttribute(string id, Type configurationType = null, bool defaultEnabled = true)
        {
            Id = id;
            ConfigurationType = configurationType;
            DefaultEnabled = defaultEnabled;
        }
    }
}
