/*
 * Turns stored report records into Telerik report sources bound to the current session's company
 * database. The constructor finds the company and reads its connection string and provider from
 * configuration. Resolve and ResolveAsync load the report record and stylesheet and unpack the
 * definition, then hand it to UpdateReportSource, which walks the item tree and writes those
 * values into each SqlDataSource it reaches, recursing into subreports.
 * ResolveReportParametersAsync separately merges parameters from several sources, and
 * TranslateValue turns date tokens such as "today" into short date strings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Services;
using Telerik.Reporting.XmlSerialization;
using CalvaTra.DataModels.Reports;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Lib.Extensions;
using Report = CalvaTra.DataModels.Reports.Report;

namespace CalvaTra.Core.Modules.Reports.Services {
    public class SOLMERENReportResolver : IReportSourceResolver
    {
        private readonly StylesheetsService stylesheetsService;
        private readonly ReportsService reportsService;
        /// <summary>
        /// Read once in the constructor and written into every SqlDataSource that
        /// SetConnectionString reaches, so all reports resolved by one instance share the same
        /// company database.
        /// </summary>
        private readonly string connectionString;
        private readonly string providerName;
        /// <summary>
        /// Used as the suffix of a default document name and as the companyName parameter. Because
        /// it is settable, a change affects only reports resolved afterwards.
        /// </summary>
        public string CompanyName { get; set; }

        public SOLMERENReportResolver(IConfiguration configuration, IABCSession session, ReportsService reportsService, StylesheetsService stylesheetsService, ApplicationDbContext context)
        {
            this.stylesheetsService = stylesheetsService;
            this.reportsService = reportsService;
            // A session with a CompanyId selects the company by Id. Otherwise LegacyServerNumber
            // and CompanyNumber must both match.
            Company company = context.Companies.First(
                c => 
                   session.CompanyId != null ? c.Id == session.CompanyId 
                                             : c.LegacyServerNumber == session.LegacyServerNumber && c.Number == session.CompanyNumber
            );
            if(company==null){
                throw new System.ArgumentException("Couldn't find a matching company!");
            }
            // GetConnectionString reads the ConnectionStrings section, so for company Id 7 the
            // keys are ConnectionStrings:Telerik.Reporting.7:connectionString and
            // ConnectionStrings:Telerik.Reporting.7:providerName. A missing key leaves the field
            // null.
            var connectionName = "Telerik.Reporting." + company.Id;
            connectionString = configuration.GetConnectionString(connectionName + ":connectionString");
            providerName = configuration.GetConnectionString(connectionName + ":providerName");
            CompanyName = company.Name;
        }

        public Telerik.Reporting.ReportSource Resolve(string report, OperationOrigin operationOrigin, IDictionary<string, object> currentParameterValues)
        {
            // Decodes the report string into the Id and Custom pair that together select the
            // stored record.
            var reportId = ReportQueryHelpers.DecodeReportId(report, true);
            Report reportRecord = reportsService.GetById(reportId.Id, reportId.Custom);
            // A missing stylesheet yields null styles, which leaves the definition's own external
            // stylesheet in place.
            Stylesheet stylesheet = stylesheetsService.GetReportStylesheet();

            return CreateReportInstance(reportId.Id, reportRecord, stylesheet?.Styles);
        }
        /// <summary>
        /// Follows the same path as Resolve, but takes an already decoded id and custom flag and
        /// awaits both lookups.
        /// </summary>
        public async Task<Telerik.Reporting.ReportSource> ResolveAsync(string id, Boolean custom)
        {
            Report reportRecord = await reportsService.GetByIdAsync(id, custom);
            Stylesheet stylesheet = await stylesheetsService.GetReportStylesheetAsync();

            return CreateReportInstance(id, reportRecord, stylesheet?.Styles);
        }

        /// <summary>
        /// Builds the parameter list by precedence: query string values first, then the record's
        /// DefaultParameters, then the definition's "defaultparameters" report parameter, and last
        /// companyName and server. Each later source only adds names not yet present, compared
        /// case-insensitively. For example, query "from=today" with record defaults
        /// "from=yesterday&amp;to=today" keeps from=today and adds to=today, and both become dates
        /// after translation.
        /// </summary>
        public async Task<List<Parameter>> ResolveReportParametersAsync(IABCSession session, string reportId, string queryString)
        {
            var id = ReportQueryHelpers.DecodeReportId(reportId,false);

            Report reportRecord = await reportsService.GetByIdAsync(id.Id,id.Custom);
            // Unlike Resolve, a missing record fails here before any parsing.
            if(reportRecord==null){
                throw new Exception("Could not find the specified report.");
            }
            // Duplicate names within the query string itself are all kept.
            var queryParameters = ParseQueryParameters(queryString); 

            queryParameters.AddRange(
                ParseQueryParameters(reportRecord.DefaultParameters == null ? "" : reportRecord.DefaultParameters).Where( p => !queryParameters.Any( q => q.Name.ToLower() == p.Name.ToLower()) ) 
            );

            // The definition is unpacked only to read its defaultparameters value. That value's
            // ToString result must use the same name=value&name=value form.
            using (MemoryStream ms = new MemoryStream(reportRecord.Definition))
            {
                var report = (Telerik.Reporting.Report)new ReportPackager().UnpackageDocument(ms);
                var defaultParameters = report.ReportParameters.FirstOrDefault( p => p.Name.ToLower()=="defaultparameters" );
                if( defaultParameters != null ){
                    queryParameters.AddRange(
                        ParseQueryParameters(defaultParameters.Value.ToString()).Where( p => !queryParameters.Any( q => q.Name.ToLower() == p.Name.ToLower()) ) 
                    );
                }
            }
            if(!queryParameters.Any(q => q.Name.ToLower() == "companyname")){
                queryParameters.Add(
                    new Telerik.Reporting.Parameter("companyName",CompanyName)
                );
            }
            // The server value concatenates the session Host, CompanyId and Scheme; a null part
            // becomes an empty string in the concatenation.
            if(!queryParameters.Any(q => q.Name.ToLower() == "server")){
                queryParameters.Add(
                    new Telerik.Reporting.Parameter("server","solmeren-software://"+session.Host+"/"+session.CompanyId+"?scheme="+session.Scheme)
                );
            }

            // Every value, including those from defaults, goes through TranslateValue, so tokens
            // are resolved to dates at call time.
            return queryParameters.Select(p => new Parameter(p.Name,TranslateValue(p.Value.ToString())) ).ToList();
        }
        /// <summary>
        /// This is an iterator, so values are translated only as the result is enumerated. Date
        /// tokens therefore use the date of enumeration, not of the call.
        /// </summary>
        public IEnumerable<Parameter> TranslateParameterTokens(Dictionary<string,string> paramters){

            foreach (var pair in paramters)
            {
                string value = TranslateValue(pair.Value);
                yield return new Parameter(pair.Key, value);
            }

        }
        /// <summary>
        /// The value is unescaped first, so percent-encoded input is compared in decoded form, and
        /// matching ignores case. Unmatched values come back unescaped, not as given. Dates come
        /// from DateTime.Today and use the current culture's short date pattern. A null value
        /// throws from Uri.UnescapeDataString.
        /// </summary>
        private static string TranslateValue(string value){
            value = Uri.UnescapeDataString(value);
            switch(value.ToLower()){
                // The Start and End helpers are extension methods from
                // CalvaTra.Core.Lib.Extensions. The "last" variants pass them -1.
                case "startofmonth": return DateTime.Today.StartOfMonth().ToShortDateString();
                case "startoflastmonth": return DateTime.Today.StartOfMonth(-1).ToShortDateString();
                case "startoflastquarter": return DateTime.Today.StartOfQuarter(-1).ToShortDateString();
                case "startoflastweek": return DateTime.Today.StartOfWeek(-1).ToShortDateString();
                case "startoflastyear": return DateTime.Today.StartOfYear(-1).ToShortDateString();
                case "startofquarter": return DateTime.Today.StartOfQuarter().ToShortDateString();
                case "startofweek": return DateTime.Today.StartOfWeek().ToShortDateString();
                case "startofyear": return DateTime.Today.StartOfYear().ToShortDateString();

                case "endofmonth": return DateTime.Today.EndOfMonth().ToShortDateString();
                case "endoflastmonth": return DateTime.Today.EndOfMonth(-1).ToShortDateString();
                case "endoflastquarter": return DateTime.Today.EndOfQuarter(-1).ToShortDateString();
                case "endoflastweek": return DateTime.Today.EndOfWeek(-1).ToShortDateString();
                case "endoflastyear": return DateTime.Today.EndOfYear(-1).ToShortDateString();
                case "endofquarter": return DateTime.Today.EndOfQuarter().ToShortDateString();
                case "endofweek": return DateTime.Today.EndOfWeek().ToShortDateString();
                case "endofyear": return DateTime.Today.EndOfYear().ToShortDateString();

                case "today": return DateTime.Today.ToShortDateString();
                case "yesterday": return DateTime.Today.AddDays(-1).ToShortDateString();
                case "tomorrow": return DateTime.Today.AddDays(1).ToShortDateString();

                // AddMonths clamps to the target month's last day, so on 31 March "1monthago"
                // yields 28 or 29 February.
                case "1monthago": return DateTime.Today.AddMonths(-1).ToShortDateString();
                case "2monthsago": return DateTime.Today.AddMonths(-2).ToShortDateString();
                case "3monthsago": return DateTime.Today.AddMonths(-3).ToShortDateString();
                case "4monthsago": return DateTime.Today.AddMonths(-4).ToShortDateString();
                case "5monthsago": return DateTime.Today.AddMonths(-5).ToShortDateString();
                case "6monthsago": return DateTime.Today.AddMonths(-6).ToShortDateString();
                case "7monthsago": return DateTime.Today.AddMonths(-7).ToShortDateString();
                case "8monthsago": return DateTime.Today.AddMonths(-8).ToShortDateString();
                case "9monthsago": return DateTime.Today.AddMonths(-9).ToShortDateString();
                case "10monthsago": return DateTime.Today.AddMonths(-10).ToShortDateString();
                case "11monthsago": return DateTime.Today.AddMonths(-11).ToShortDateString();

                // AddYears moves 29 February to 28 February when the target year is not a leap
                // year.
                case "1yearago": return DateTime.Today.AddYears(-1).ToShortDateString();
                case "2yearsago": return DateTime.Today.AddYears(-2).ToShortDateString();
                case "3yearsago": return DateTime.Today.AddYears(-3).ToShortDateString();
                case "4yearsago": return DateTime.Today.AddYears(-4).ToShortDateString();
                case "5yearsago": return DateTime.Today.AddYears(-5).ToShortDateString();
                case "6yearsago": return DateTime.Today.AddYears(-6).ToShortDateString();
                case "7yearsago": return DateTime.Today.AddYears(-7).ToShortDateString();
                case "8yearsago": return DateTime.Today.AddYears(-8).ToShortDateString();
                case "9yearsago": return DateTime.Today.AddYears(-9).ToShortDateString();
                case "10yearsago": return DateTime.Today.AddYears(-10).ToShortDateString();
                case "11yearsago": return DateTime.Today.AddYears(-11).ToShortDateString();

                default:
                    return value;
            }
        }

        /// <summary>
        /// Throws for a null record so the caller sees the requested id in the message.
        /// </summary>
        private Telerik.Reporting.ReportSource CreateReportInstance(string id, Report reportRecord, byte[] styles)
        {
            if (reportRecord == null)
            {
                throw new ApplicationException("Invalid report Id: " + id);
            }
            var report = UnpackageReportBytes(reportRecord.Definition);

            // Stored styles replace the definition's stylesheet only when it has exactly one
            // external stylesheet and styles were found. With zero or several stylesheets the
            // definition is left as is.
            if (report.ExternalStyleSheets.Count == 1 && styles!=null) {
                report.ExternalStyleSheets.Clear();
                report.ExternalStyleSheets.Add(new ExternalStyleSheet(new MemoryStream(styles)));
            }
            // A report named "Sales" for company name C gets document name "Sales - C" when none
            // is set.
            if (string.IsNullOrWhiteSpace(report.DocumentName)) {
                report.DocumentName = report.Name + " - " + CompanyName;
            }
            // Passing the new instance through UpdateReportSource applies the company connection
            // to its data sources and subreports.
            return UpdateReportSource(new InstanceReportSource() { ReportDocument = report });
        }

       
        /// <summary>
        /// Dispatches on the concrete source type and returns a source whose data sources use this
        /// instance's connection. SetConnectionString calls it again for each subreport, so nested
        /// reports go through the same recursion. Any other source type throws
        /// NotImplementedException.
        /// </summary>
        public ReportSource UpdateReportSource(ReportSource sourceReportSource)
        {
            if (sourceReportSource is UriReportSource uriReportSource)
            {
                ValidateReportSource(uriReportSource.Uri);
                // A Uri such as "reports/Sales.trdp" is resolved through Resolve with "Sales", so
                // the file name must be an encoded report id.
                return Resolve(System.IO.Path.GetFileNameWithoutExtension(uriReportSource.Uri), OperationOrigin.ResolveReportParameters, new Dictionary<string, object>());
            }

            if (sourceReportSource is XmlReportSource xmlReportSource)
            {
                ValidateReportSource(xmlReportSource.Xml);
                var report = DeserializeReport(xmlReportSource);
                SetConnectionString(report);

                return CreateInstanceReportSource(report, xmlReportSource);
            }

            if (sourceReportSource is InstanceReportSource instanceReportSource)
            {
                // An instance source is changed in place and returned as the same object.
                SetConnectionString((ReportItemBase)instanceReportSource.ReportDocument);
                return instanceReportSource;
            }

            if (sourceReportSource is TypeReportSource typeReportSource)
            {
                var typeName = typeReportSource.TypeName;
                ValidateReportSource(typeName);
                // Type.GetType returns null for a name it cannot find, and
                // Activator.CreateInstance then throws.
                var report = (Telerik.Reporting.Report)Activator.CreateInstance(Type.GetType(typeName));
                SetConnectionString(report);

                return CreateInstanceReportSource(report, typeReportSource);
            }

            throw new NotImplementedException("Handler for the used ReportSource type is not implemented.");
        }
        /// <summary>
        /// Wraps a built report in a new instance source and copies the original source's
        /// parameters onto it. This keeps parameter values set on a subreport across the swap.
        /// </summary>
        private ReportSource CreateInstanceReportSource(IReportDocument report, ReportSource originalReportSource)
        {
            var reportSource = new InstanceReportSource { ReportDocument = report };
            reportSource.Parameters.AddRange(originalReportSource.Parameters);

            return reportSource;
        }
        /// <summary>
        /// Rejects any value whose trimmed text starts with "=", the form the exception message
        /// calls an expression.
        /// </summary>
        private void ValidateReportSource(string value)
        {
            if (value.Trim().StartsWith("=")) {
                throw new InvalidOperationException("Expressions for ReportSource are not supported when changing the connection string dynamically");
            }
        }
        /// <summary>
        /// Casts the unpacked document to Report, so a package holding another document type throws
        /// InvalidCastException.
        /// </summary>
        private Telerik.Reporting.Report UnpackageReportBytes(byte[] bytes)
        {
            var packager = new ReportPackager();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                return (Telerik.Reporting.Report)packager.UnpackageDocument(ms);
            }
        }
        private Telerik.Reporting.Report DeserializeReport(XmlReportSource xmlReportSource)
        {
            // Whitespace-only text nodes are skipped while reading the XML.
            var settings = new XmlReaderSettings() { IgnoreWhitespace = true };
            using (var xmlReader = XmlReader.Create(new StringReader(xmlReportSource.Xml), settings))
            {
                var reportXmlSerializer = new ReportXmlSerializer();
                return (Telerik.Reporting.Report)reportXmlSerializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Walks the item tree depth first. An item with no child items returns at once, so a
        /// report with no items keeps its own data source settings. For a Report, it sets the main
        /// data source and each report parameter's available-values data source. It then recurses
        /// into each child and, for subreports, replaces the source through UpdateReportSource,
        /// which rewrites nested reports in turn.
        /// </summary>
        private void SetConnectionString(ReportItemBase reportItemBase)
        {
            if (reportItemBase.Items.Count < 1)
            {
                return;
            }

            if (reportItemBase is Telerik.Reporting.Report report)
            {
                if (report.DataSource is Telerik.Reporting.SqlDataSource reportDataSource)
                {
                    reportDataSource.ConnectionString = this.connectionString;
                    reportDataSource.ProviderName = providerName;
                }
                foreach (ReportParameter reportParameter in report.ReportParameters)
                {
                    if (reportParameter.AvailableValues.DataSource is Telerik.Reporting.SqlDataSource availableValuesDataSource)
                    {
                        availableValuesDataSource.ConnectionString = this.connectionString;
                        availableValuesDataSource.ProviderName = providerName;
                    }
                }
            }

            foreach (ReportItemBase innerItem in reportItemBase.Items)
            {
                // Because recursion comes before the type checks, a child's own children are
                // handled before the child itself.
                SetConnectionString(innerItem);
                if (innerItem is Telerik.Reporting.SubReport subReport)
                {
                    subReport.ReportSource = UpdateReportSource(subReport.ReportSource);
                }
                else if (innerItem is Telerik.Reporting.DataItem dataItem)
                {
                    if (dataItem.DataSource is Telerik.Reporting.SqlDataSource dataItemDataSource)
                    {
                        dataItemDataSource.ConnectionString = this.connectionString;
                        dataItemDataSource.ProviderName = providerName;
                    }
                }
            }
        }
        /// <summary>
        /// Splits on "&amp;" and drops empty pieces, so "a=1&amp;&amp;b=2" gives a=1 and b=2 and an
        /// empty query gives an empty list. A value keeps only the text up to the second "=", so
        /// "c=1=2" gives c=1. A piece without "=" makes index [1] throw. Values are not unescaped
        /// here.
        /// </summary>
        internal static List<Telerik.Reporting.Parameter> ParseQueryParameters(string query){
            return query.Split("&").Where( q => q!="" ).Select(
                p => new Telerik.Reporting.Parameter( p.Split("=")[0], p.Split("=")[1] )
            ).ToList();
        }
    }

}
