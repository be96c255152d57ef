// Stand-in for the Telerik Reporting package, which no package source serves: the ways a report is
// named (an instance, a URI, XML or a type name) and the resolvers that turn a name into a report
// source.
using System;
using System.Collections.Generic;

namespace Telerik.Reporting
{
    public abstract class ReportSource
    {
        public List<Parameter> Parameters { get; } = new List<Parameter>();
    }

    public class InstanceReportSource : ReportSource
    {
        public IReportDocument ReportDocument { get; set; }
    }

    public class UriReportSource : ReportSource
    {
        public string Uri { get; set; }
    }

    public class XmlReportSource : ReportSource
    {
        public string Xml { get; set; }
    }

    public class TypeReportSource : ReportSource
    {
        public string TypeName { get; set; }
    }
}

namespace Telerik.Reporting.Services
{
    public enum OperationOrigin
    {
        GenerateReportDocument,
        ResolveReportParameters
    }

    public interface IReportSourceResolver
    {
        ReportSource Resolve(string report, OperationOrigin operationOrigin, IDictionary<string, object> currentParameterValues);
    }

    /// <summary>
    /// Resolves a report name that is the assembly-qualified name of a report class to an instance
    /// of that class; any other name goes to the fallback resolver, or resolves to null without one.
    /// </summary>
    public class TypeReportSourceResolver : IReportSourceResolver
    {
        private IReportSourceResolver fallback;

        public IReportSourceResolver AddFallbackResolver(IReportSourceResolver resolver)
        {
            fallback = resolver;
            return this;
        }

        public ReportSource Resolve(string report, OperationOrigin operationOrigin, IDictionary<string, object> currentParameterValues)
        {
            var type = Type.GetType(report, false);
            if (type != null && typeof(Report).IsAssignableFrom(type))
            {
                return new InstanceReportSource { ReportDocument = (Report)Activator.CreateInstance(type) };
            }

            return fallback?.Resolve(report, operationOrigin, currentParameterValues);
        }
    }
}
