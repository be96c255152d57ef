using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaTra.API.Modules.Configuration.Features
{
    /// <summary>
    /// Tells from the licence whether a feature is enabled, for the current company or a given
    /// one.
    /// </summary>
    public interface IFeatureManager
    {
        Task<bool> IsEnabled(Feature feature);
        Task<bool> IsEnabled(Feature feature, string companyId);
        bool IsBackupServer();
        Feature GetFeatureInfo(Guid feature);
        IEnumerable<Feature> GetFeatureInfoList();
    }
}
