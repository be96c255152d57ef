using System;

namespace CalvaTra.API.Modules.Configuration.Features
{
    /// <summary>
    /// A licensed feature, known by the id the licence keys list it under.
    /// </summary>
    public class Feature
    {
        public Feature(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }
}
