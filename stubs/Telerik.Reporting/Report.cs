// Stand-in for the Telerik Reporting package, which no package source serves: the report model the
// program reads and rewrites (report, items, data sources, parameters, style sheets). Reports are
// resolved and their data sources set, but nothing is rendered.
using System.Collections.Generic;
using System.IO;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public interface IReportDocument
    {
    }

    /// <summary>
    /// A report item with the items it holds.
    /// </summary>
    public class ReportItemBase
    {
        public string Name { get; set; }
        public List<ReportItemBase> Items { get; } = new List<ReportItemBase>();
    }

    /// <summary>
    /// An item that shows the rows of a data source, such as a table, list or graph.
    /// </summary>
    public class DataItem : ReportItemBase
    {
        public object DataSource { get; set; }
    }

    public class SubReport : ReportItemBase
    {
        public ReportSource ReportSource { get; set; }
    }

    public class Report : ReportItemBase, IReportDocument
    {
        public string DocumentName { get; set; }
        public object DataSource { get; set; }
        public List<ReportParameter> ReportParameters { get; } = new List<ReportParameter>();
        public List<ExternalStyleSheet> ExternalStyleSheets { get; } = new List<ExternalStyleSheet>();
    }

    public class SqlDataSource
    {
        public string Name { get; set; }
        public string ConnectionString { get; set; }
        public string ProviderName { get; set; }
        public string SelectCommand { get; set; }
    }

    public class ReportParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public ReportParameterAvailableValues AvailableValues { get; } = new ReportParameterAvailableValues();
    }

    /// <summary>
    /// Where a parameter's pick-list comes from.
    /// </summary>
    public class ReportParameterAvailableValues
    {
        public object DataSource { get; set; }
    }

    /// <summary>
    /// A parameter value handed to a report.
    /// </summary>
    public class Parameter
    {
        public Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }
}

namespace Telerik.Reporting.Drawing
{
    /// <summary>
    /// A style sheet a report takes its styles from, given by path or as the style sheet's content.
    /// </summary>
    public class ExternalStyleSheet
    {
        public ExternalStyleSheet(string path)
        {
            Path = path;
        }

        public ExternalStyleSheet(Stream stream)
        {
            Stream = stream;
        }

        public string Path { get; }
        public Stream Stream { get; }
    }
}
