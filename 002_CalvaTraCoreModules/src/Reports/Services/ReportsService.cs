using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Reports.Repositories;
using CalvaTra.DataModels.Reports;
using Microsoft.EntityFrameworkCore;
using Telerik.Reporting;
using Report = CalvaTra.DataModels.Reports.Report;

namespace CalvaTra.Core.Modules.Reports.Services
{
    /// <summary>
    /// The report catalogue of the company database. A report is known by its id together with
    /// whether it is custom.
    /// </summary>
    public class ReportsService
    {
        private readonly ReportsRepository reports;
        private readonly CategoriesService categoriesService;

        public ReportsService(ReportsRepository reports, CategoriesService categoriesService)
        {
            this.reports = reports;
            this.categoriesService = categoriesService;
        }

        public Report GetById(string id, bool custom)
        {
            return reports.Get().FirstOrDefault(r => r.Id == id && r.IsCustom == custom);
        }

        public Task<Report> GetByIdAsync(string id, bool custom)
        {
            return reports.Get().FirstOrDefaultAsync(r => r.Id == id && r.IsCustom == custom);
        }

        /// <summary>
        /// The report the legacy server knows by this CRAM id, with its print channel; a custom
        /// report wins over the standard one. Null when none has the id.
        /// </summary>
        public async Task<Report> GetByCramIdAsync(string cramId)
        {
            var report = await reports.Get()
                .Where(r => r.CramId == cramId)
                .OrderByDescending(r => r.IsCustom)
                .FirstOrDefaultAsync();

            if (report != null)
            {
                await reports.context.Entry(report).Reference(r => r.PrintChannel).LoadAsync();
            }

            return report;
        }

        /// <summary>
        /// Stores a packaged report under its file name without extension. A new report takes its
        /// name from the report definition and is linked to its default category; an existing one
        /// only gets the new definition.
        /// </summary>
        public async Task<Report> SaveReportWithBytes(byte[] bytes, string fileName, bool isCustom, DateTime date)
        {
            Telerik.Reporting.Report definition;
            using (var stream = new MemoryStream(bytes))
            {
                definition = (Telerik.Reporting.Report)new ReportPackager().UnpackageDocument(stream);
            }

            var id = Path.GetFileNameWithoutExtension(fileName);
            var report = await reports.Get()
                .Include(r => r.CategoryLinks)
                .FirstOrDefaultAsync(r => r.Id == id && r.IsCustom == isCustom);

            if (report == null)
            {
                report = new Report
                {
                    Id = id,
                    IsCustom = isCustom,
                    Name = string.IsNullOrWhiteSpace(definition.Name) ? id : definition.Name,
                    Added = date,
                    CategoryLinks = new List<ReportCategory>()
                };
                reports.context.Add(report);

                var category = await categoriesService.GetDefaultCategory(report);
                if (category != null)
                {
                    report.CategoryLinks.Add(new ReportCategory
                    {
                        ReportId = report.Id,
                        ReportIsCustom = report.IsCustom,
                        CategoryId = category.Id,
                        IsCustom = category.IsCustom
                    });
                }
            }

            report.Definition = bytes;
            report.Updated = date;

            await reports.SaveChangesAsync();
            return report;
        }

        /// <summary>
        /// Stores the standard reports shipped in the "Reports" folder of the application (*.trdp
        /// packages) as standard reports, each dated by its file.
        /// </summary>
        public async Task SeedReportsAsync()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports");
            if (!Directory.Exists(folder))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(folder, "*.trdp"))
            {
                await SaveReportWithBytes(await File.ReadAllBytesAsync(file), Path.GetFileName(file), false, File.GetLastWriteTime(file));
            }
        }
    }
}
