/*
 * Adds report-administration fields to the GraphQL Mutation type, and every field requires the
 * CompanyAdmin policy. Most fields open a context from ICompanyDbContextFactory, look up a row by
 * id, change or remove it and save once. A missing row gives Result(false) for deletes and null
 * for updates. Uploads read the file into memory and pass the bytes to StylesheetsService or
 * ReportsService, and the import fields leave seeding to those services. Reports are identified by
 * id together with their IsCustom flag, which both the report update and the authorization-rule
 * cleanup on delete depend on.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Reports;
using CalvaTra.WebServer.Lib.GraphQL;
using CalvaTra.WebServer.Modules.Configuration.Companies.Inputs;
using CalvaTra.WebServer.Modules.Reports.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.WebServer.Lib.Extensions;
using CalvaTra.Core.Modules.Reports.Services;
using CalvaTra.DataModels.Configurations;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using Microsoft.AspNetCore.Http;

namespace CalvaTra.WebServer.Modules.Configuration.Companies
{
    [ExtendObjectType(Name = "Mutation")]
    public class CompanyReportMutations
    {
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportCategoryDelete(
            [Service] ICompanyDbContextFactory factory,
            string id)
        {
            var context = factory.CreateDbContext();
            var existing = await context.ReportCategories.FirstOrDefaultAsync(c => c.Id == id);
            // A missing category is not treated as an error: the result is false and nothing is
            // saved.
            if (existing == null)
                return new Result(false);
            // Remove only marks the row; the delete reaches the database at SaveChangesAsync.
            context.Remove(existing);
            await context.SaveChangesAsync();
            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Category> ReportCategoryAdd(
           [Service] ICompanyDbContextFactory factory,
           string name,
           string notes,
           bool isCustom,
           string parentPolicyId)
        {
            var context = factory.CreateDbContext();
            // Each category gets a fresh GUID string as its id, and Added and Updated are taken
            // from local server time, not UTC.
            var category = new Category
            {
                Id = Guid.NewGuid().ToString(),
                Name = name,
                IsCustom = isCustom,
                Notes = notes,
                ParentPolicyId = parentPolicyId,
                Added = DateTime.Now,
                Updated = DateTime.Now
            };
            await context.AddAsync(category);
            await context.SaveChangesAsync();
            return category;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Category> ReportCategoryUpdate(
            [Service] ICompanyDbContextFactory factory,
            string id,
            string name,
            string notes,
            bool isCustom,
            string parentPolicyId)
        {
            var context = factory.CreateDbContext();
            // An unknown id returns null instead of a category.
            var reportCategory = await context.ReportCategories.FirstOrDefaultAsync(c => c.Id == id);
            if (reportCategory == null)
                return null;
            // All four fields are overwritten with the arguments, so a null name or notes clears
            // the stored value.
            reportCategory.Name = name;
            reportCategory.Notes = notes;
            reportCategory.IsCustom = isCustom;
            reportCategory.ParentPolicyId = parentPolicyId;
            await context.SaveChangesAsync();
            return reportCategory;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Stylesheet> ReportStylesheetUpload(
          [GraphQLType(typeof(NonNullType<UploadType>))] IFile file,
          [Service] StylesheetsService stylesheetsService,
          bool isCustom)
        {
            // The whole upload is buffered in memory and passed to the service as a byte array
            // together with the client's file name.
            using var ms = new MemoryStream();
            await file.OpenReadStream().CopyToAsync(ms);

            var stylesheet = await stylesheetsService.UploadAsync(ms.ToArray(), file.Name, isCustom);
            return stylesheet;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportStylesheetDelete(
            [Service] ICompanyDbContextFactory factory,
            string id)
        {
            var context = factory.CreateDbContext();
            var existing = await context.ReportStylesheets.FirstOrDefaultAsync(c => c.Id == id);
            if (existing == null)
                return new Result(false);

            context.Remove(existing);

            await context.SaveChangesAsync();
            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportStylesheetImport([Service] StylesheetsService stylesheetsService)
        {
            // Seeding is left to StylesheetsService. The result is true whenever the call returns,
            // and an exception propagates instead of becoming Result(false).
            await stylesheetsService.SeedStylesheetsAsync();

            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Report> ReportUpload(
            [GraphQLType(typeof(NonNullType<UploadType>))] IFile file,
            [Service] ReportsService reportsService,
            bool isCustom)
        {
            // The upload is read as text and packaged by Telerik's ReportPackager; the packaged
            // bytes, not the raw file, are what get saved.
            var reportPackager = new Telerik.Reporting.ReportPackager();

            using var ms = new MemoryStream();
            var reportDefinition = new StreamReader(file.OpenReadStream()).ReadToEnd();
            reportPackager.Package(reportDefinition, ms);

            // The timestamp saved with the report is local server time.
            var report = await reportsService.SaveReportWithBytes(ms.ToArray(), file.Name, isCustom, DateTime.Now);

            return report;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Result> ReportDelete(
            [Service] ICompanyDbContextFactory factory,
            string id)
        {
            var context = factory.CreateDbContext();
            var existing = await context.Reports.FirstOrDefaultAsync(c => c.Id == id);
            if (existing == null)
                return new Result(false);
            // Authorization rules for this report are matched on both report id and custom flag,
            // and they are removed in the same save as the report.
            var ruleLinks = await context.ReportAuthorizationRules.Where(r => r.ReportId == existing.Id && r.ReportIsCustom == existing.IsCustom).ToListAsync();
            if (ruleLinks.Any())
            {
                context.ReportAuthorizationRules.RemoveRange(ruleLinks);
            }

            context.Remove(existing);

            await context.SaveChangesAsync();
            return new Result(true);
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Report> ReportUpdate(
            [Service] ICompanyDbContextFactory factory,
            string id,
            bool isCustom,
            ReportInput report)
        {
            var context = factory.CreateDbContext();
            // A report is identified by id and IsCustom together. CategoryLinks are loaded eagerly
            // so the link reconciliation below compares against the stored rows.
            var existingReport = await context.Reports.Where(r => r.IsCustom == isCustom).Include(r => r.CategoryLinks).FirstOrDefaultAsync(c => c.Id == id);
            if (existingReport == null)
                return null;
            existingReport.Name = report.Name;
            existingReport.Notes = report.Notes;
            existingReport.DefaultParameters = report.DefaultParameters;
            existingReport.CramId = report.CramId;
            existingReport.PrintChannelId = report.PrintChannelId;

            //Check and remove based on category link input values
            foreach (var link in existingReport.CategoryLinks)
            {
                // Links match on CategoryId and IsCustom, and stored links missing from the input
                // are deleted; report.CategoryLinks must not be null. Example: stored {A custom, B
                // standard} and input {B standard, C custom} removes A, adds C and leaves B
                // untouched.
                if (!report.CategoryLinks.Any(l => l.CategoryId == link.CategoryId && l.IsCustom == link.IsCustom))
                {
                    context.Remove(link);
                }
            }

            //Check and add based on category link input values
            foreach (var link in report.CategoryLinks)
            {
                if (!existingReport.CategoryLinks.Any(l => l.CategoryId == link.CategoryId && l.IsCustom == link.IsCustom))
                {
                    // New link rows take ReportId and ReportIsCustom from the input link, not from
                    // the stored report.
                    await context.AddAsync(new ReportCategory { CategoryId = link.CategoryId, ReportId = link.ReportId, IsCustom = link.IsCustom, ReportIsCustom = link.ReportIsCustom });
                }
            }

            await context.SaveChangesAsync();
            return existingReport;
        }

        [Authorize(Policy = "CompanyAdmin")]
        public async Task<Company> ReportImport(
            [Service] ReportsService reportsService,
            [Service] IHttpContextAccessor accessor)
        {
            await reportsService.SeedReportsAsync();

            // Only Id is set on the returned Company, read from the caller's HTTP context; all
            // other members keep their defaults.
            return new Company
            {
                Id = accessor.HttpContext.GetCompanyId()
            };
        }
        [Authorize(Policy = "CompanyAdmin")]
        public async Task<CompanyStylesheetPreference> CompanyStylesheetPreferenceUpdate(
            [Service] ICompanyDbContextFactory factory,
            [Service] IHttpContextAccessor accessor,
            string stylesheetId)
        {
            var context = factory.CreateDbContext();
            // The company's setup is the SystemSetup row with id "#". That row has to exist, or
            // the assignment below throws a NullReferenceException.
            var companySetup = await context.SystemSetup.FirstOrDefaultAsync(s => s.Id == "#");
            companySetup.ReportStylesheetId = stylesheetId;

            await context.SaveChangesAsync();
            // The response echoes the new stylesheet id along with the company id read from the
            // current request.
            return new CompanyStylesheetPreference
            {
                CompanyId = accessor.HttpContext.Request.GetCompanyId(),
                StylesheetId = stylesheetId
            };
        }
    }
}
