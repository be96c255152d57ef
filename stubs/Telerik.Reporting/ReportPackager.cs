// Stand-in for the Telerik Reporting package, which no package source serves: a packaged report is
// a zip archive holding the report's XML definition as "definition.xml"; the XML is read into the
// report model (report, items, SQL data sources, parameters, style sheets, sub-report sources).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.XmlSerialization;

namespace Telerik.Reporting
{
    public class ReportPackager
    {
        private const string DefinitionEntry = "definition.xml";

        /// <summary>
        /// Writes the report definition, given as XML, into a package.
        /// </summary>
        public void Package(string reportDefinition, Stream output)
        {
            // The XML string given is stored in the package as it is, whereas Telerik's Package
            // takes a report document and serializes it itself.
            using var archive = new ZipArchive(output, ZipArchiveMode.Create, true);
            using var writer = new StreamWriter(archive.CreateEntry(DefinitionEntry).Open(), Encoding.UTF8);
            writer.Write(reportDefinition);
        }

        public IReportDocument UnpackageDocument(Stream input)
        {
            using var archive = new ZipArchive(input, ZipArchiveMode.Read, true);
            var entry = archive.GetEntry(DefinitionEntry) ?? throw new InvalidDataException("The package holds no report definition.");
            using var reader = XmlReader.Create(entry.Open(), new XmlReaderSettings { IgnoreWhitespace = true });
            return (Report)new ReportXmlSerializer().Deserialize(reader);
        }
    }
}

namespace Telerik.Reporting.XmlSerialization
{
    /// <summary>
    /// Reads a report from its XML definition. Elements are matched by local name, so any schema
    /// namespace is accepted. A data item is any item naming a data source in DataSourceName.
    /// </summary>
    public class ReportXmlSerializer
    {
        public object Deserialize(XmlReader reader)
        {
            var root = XDocument.Load(reader).Root;
            // Only SqlDataSource elements are read, and only these four attributes of each;
            // Telerik's serializer also reads its other data source kinds.
            var dataSources = Children(Child(root, "DataSources"))
                .Where(e => e.Name.LocalName == "SqlDataSource")
                .Select(e => new SqlDataSource
                {
                    Name = (string)e.Attribute("Name"),
                    ConnectionString = (string)e.Attribute("ConnectionString"),
                    ProviderName = (string)e.Attribute("ProviderName"),
                    SelectCommand = (string)e.Attribute("SelectCommand")
                })
                .Where(d => d.Name != null)
                .ToDictionary(d => d.Name);

            var report = new Report
            {
                Name = (string)root.Attribute("Name"),
                DocumentName = (string)root.Attribute("DocumentName"),
                DataSource = DataSource(root, dataSources)
            };

            foreach (var parameter in Children(Child(root, "ReportParameters")))
            {
                var reportParameter = new ReportParameter
                {
                    Name = (string)parameter.Attribute("Name"),
                    Value = (string)parameter.Attribute("Value") ?? Child(parameter, "Value")?.Value
                };
                reportParameter.AvailableValues.DataSource = DataSource(Child(parameter, "AvailableValues"), dataSources);
                report.ReportParameters.Add(reportParameter);
            }

            foreach (var styleSheet in Children(Child(root, "ExternalStyleSheets")))
            {
                report.ExternalStyleSheets.Add(new ExternalStyleSheet((string)styleSheet.Attribute("Path")));
            }

            ReadItems(root, report, dataSources);
            return report;
        }

        private static void ReadItems(XElement element, ReportItemBase parent, IDictionary<string, SqlDataSource> dataSources)
        {
            foreach (var child in Children(Child(element, "Items")))
            {
                ReportItemBase item;
                // Only sub-reports and items that name a data source get a type of their own here.
                // Any other item, whatever its element, becomes a bare ReportItemBase holding just
                // a name and its children. Telerik's serializer instead builds each item as its
                // own class, such as a text box or table, with all of its properties.
                if (child.Name.LocalName == "SubReport")
                {
                    item = new SubReport { ReportSource = ReadReportSource(Children(Child(child, "ReportSource")).FirstOrDefault()) };
                }
                else if (child.Attribute("DataSourceName") != null)
                {
                    item = new DataItem { DataSource = DataSource(child, dataSources) };
                }
                else
                {
                    item = new ReportItemBase();
                }

                item.Name = (string)child.Attribute("Name");
                ReadItems(child, item, dataSources);
                parent.Items.Add(item);
            }
        }

        private static ReportSource ReadReportSource(XElement element)
        {
            ReportSource source = element?.Name.LocalName switch
            {
                "UriReportSource" => new UriReportSource { Uri = (string)element.Attribute("Uri") },
                "TypeReportSource" => new TypeReportSource { TypeName = (string)element.Attribute("TypeName") },
                "XmlReportSource" => new XmlReportSource { Xml = (string)element.Attribute("Xml") ?? element.Value },
                _ => null
            };

            if (source != null)
            {
                source.Parameters.AddRange(Children(Child(element, "Parameters"))
                    .Select(p => new Parameter((string)p.Attribute("Name"), (string)p.Attribute("Value") ?? p.Value)));
            }

            return source;
        }

        private static SqlDataSource DataSource(XElement element, IDictionary<string, SqlDataSource> dataSources)
        {
            var name = (string)element?.Attribute("DataSourceName");
            return name != null && dataSources.TryGetValue(name, out var dataSource) ? dataSource : null;
        }

        private static XElement Child(XElement element, string name)
        {
            return element?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        private static IEnumerable<XElement> Children(XElement element)
        {
            return element?.Elements() ?? Enumerable.Empty<XElement>();
        }
    }
}
