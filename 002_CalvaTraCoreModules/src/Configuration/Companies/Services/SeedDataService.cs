using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Npgsql;

namespace CalvaTra.Core.Modules.Configuration.Companies.Services
{
    /// <summary>
    /// The seed data a new company can start with. Each entry of the "SeedData" settings section
    /// has an Id, a Name, a Description and the File of the SQL script that installs it.
    /// </summary>
    public class SeedDataService
    {
        private readonly IConfiguration configuration;
        private readonly ICompanyDbContextFactory companyDbFactory;

        public SeedDataService(IConfiguration configuration, ICompanyDbContextFactory companyDbFactory)
        {
            this.configuration = configuration;
            this.companyDbFactory = companyDbFactory;
        }

        public List<SeedDataOption> GetCompanySeedData()
        {
            return configuration.GetSection("SeedData").GetChildren()
                .Select(s => new SeedDataOption { Id = s["Id"], Name = s["Name"], Description = s["Description"] })
                .ToList();
        }

        /// <summary>
        /// Runs the script of each chosen option, looked up by id, in the company's database.
        /// </summary>
        public async Task SeedAsync(string companyId, IEnumerable<SeedDataOption> options)
        {
            var configured = configuration.GetSection("SeedData").GetChildren().ToList();
            await using var context = companyDbFactory.CreateDbContextFromCompanyId(companyId, true);
            var connection = (NpgsqlConnection)context.Database.GetDbConnection();
            await connection.OpenAsync();

            foreach (var option in options)
            {
                var entry = configured.FirstOrDefault(s => s["Id"] == option.Id)
                            ?? throw new ArgumentException($"Seed data {option.Id} is not configured.");
                var script = await File.ReadAllTextAsync(entry["File"]);
                await using var command = new NpgsqlCommand(script, connection);
                await command.ExecuteNonQueryAsync();
            }
        }
    }
}
