// Stand-in for the Telerik Reporting package, which no package source serves: the settings of the
// report service (engine configuration, host id, cache storage and report resolver).
using Microsoft.Extensions.Configuration;
using Telerik.Reporting.Cache.File;

namespace Telerik.Reporting.Services
{
    public interface IReportServiceConfiguration
    {
        IConfiguration ReportingEngineConfiguration { get; set; }
        string HostAppId { get; set; }
        FileStorage Storage { get; set; }
        IReportSourceResolver ReportSourceResolver { get; set; }
    }

    public class ReportServiceConfiguration : IReportServiceConfiguration
    {
        public IConfiguration ReportingEngineConfiguration { get; set; }
        public string HostAppId { get; set; }
        public FileStorage Storage { get; set; }
        public IReportSourceResolver ReportSourceResolver { get; set; }
    }
}

namespace Telerik.Reporting.Cache.File
{
    /// <summary>
    /// The folder the report service keeps its cache in.
    /// </summary>
    public class FileStorage
    {
        public FileStorage(string directory)
        {
            Directory = directory;
        }

        public string Directory { get; }
    }
}
