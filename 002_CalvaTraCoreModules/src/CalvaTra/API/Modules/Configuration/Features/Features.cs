using System.Collections.Generic;

namespace CalvaTra.API.Modules.Configuration.Features
{
    /// <summary>
    /// The licensed features the program knows of.
    /// </summary>
    public static class Features
    {
        private static readonly List<Feature> features = new List<Feature>();

        public static IEnumerable<Feature> List()
        {
            return features;
        }
    }
}
