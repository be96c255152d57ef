using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Reports.Repositories;
using CalvaTra.DataModels.Reports;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Reports.Services
{
    /// <summary>
    /// The report stylesheets of the company database and the one the company chose for its
    /// reports (the ReportStylesheetId of the "#" system setup row).
    /// </summary>
    public class StylesheetsService
    {
        private readonly StylesheetsRepository stylesheets;

        public StylesheetsService(StylesheetsRepository stylesheets)
        {
            this.stylesheets = stylesheets;
        }

        /// <summary>
        /// Null when the company chose none.
        /// </summary>
        public Stylesheet GetReportStylesheet()
        {
            var id = stylesheets.context.SystemSetup.Where(s => s.Id == "#").Select(s => s.ReportStylesheetId).FirstOrDefault();
            return id == null ? null : stylesheets.Get(false).FirstOrDefault(s => s.Id == id);
        }

        public async Task<Stylesheet> GetReportStylesheetAsync()
        {
            var id = await stylesheets.context.SystemSetup.Where(s => s.Id == "#").Select(s => s.ReportStylesheetId).FirstOrDefaultAsync();
            return id == null ? null : await stylesheets.Get(false).FirstOrDefaultAsync(s => s.Id == id);
        }

        /// <summary>
        /// Stores the styles under the file name without extension, replacing a stylesheet of that
        /// id.
        /// </summary>
        public async Task<Stylesheet> UploadAsync(byte[] bytes, string fileName, bool isCustom)
        {
            var id = Path.GetFileNameWithoutExtension(fileName);
            var stylesheet = await stylesheets.GetByIdAsync(id);
            if (stylesheet == null)
            {
                stylesheet = new Stylesheet { Id = id };
                stylesheets.context.Add(stylesheet);
            }

            stylesheet.IsCustom = isCustom;
            stylesheet.Styles = bytes;

            await stylesheets.SaveChangesAsync();
            return stylesheet;
        }

        /// <summary>
        /// Stores the standard stylesheets shipped in the "Reports/Stylesheets" folder of the
        /// application (*.xml) as standard stylesheets.
        /// </summary>
        public async Task SeedStylesheetsAsync()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "Stylesheets");
            if (!Directory.Exists(folder))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(folder, "*.xml"))
            {
                await UploadAsync(await File.ReadAllBytesAsync(file), Path.GetFileName(file), false);
            }
        }
    }
}
