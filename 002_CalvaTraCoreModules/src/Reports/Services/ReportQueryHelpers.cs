using System;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Reports.Services
{
    /// <summary>
    /// The report id the report service and viewer work with: the report's id, with a "custom."
    /// prefix for a custom report (the same form as its policy id), so that a custom report and the
    /// standard report of the same id stay apart.
    /// </summary>
    public static class ReportQueryHelpers
    {
        private const string CustomPrefix = "custom.";

        public static string EncodeReportId(string id, bool isCustom)
        {
            return id.CustomizeReportId(isCustom);
        }

        /// <summary>
        /// Reverses EncodeReportId. An id taken from a URL is unescaped first.
        /// </summary>
        public static (string Id, bool Custom) DecodeReportId(string reportId, bool escaped)
        {
            if (escaped)
            {
                reportId = Uri.UnescapeDataString(reportId);
            }

            return reportId.StartsWith(CustomPrefix)
                ? (reportId.Substring(CustomPrefix.Length), true)
                : (reportId, false);
        }

        /// <summary>
        /// The viewer address of a report: its encoded id, the output ("pdf" or "screen") and the
        /// report's query-style parameters, each escaped.
        /// </summary>
        public static string FormatReportURL(Report report, string parameters, string output)
        {
            var url = $"/reports/viewer?id={Uri.EscapeDataString(EncodeReportId(report.Id, report.IsCustom))}&output={Uri.EscapeDataString(output ?? "screen")}";

            return string.IsNullOrEmpty(parameters) ? url : $"{url}&parameters={Uri.EscapeDataString(parameters)}";
        }
    }
}
