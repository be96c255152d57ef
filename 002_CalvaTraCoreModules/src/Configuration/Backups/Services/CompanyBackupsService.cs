using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Modules.Configuration.Backups.Events;
using CalvaTra.Core.Modules.Configuration.Backups.Models;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Npgsql;

namespace CalvaTra.Core.Modules.Configuration.Backups.Services
{
    /// <summary>
    /// Backups of company databases, made and restored with this machine's PostgreSQL tools
    /// (pg_dump, psql, pg_restore). They are kept in the folder the "Backups:Path" setting names:
    /// one sub-folder per company id, tax-forms backups in "tax-forms", and backups that belong to
    /// no company in the folder itself.
    /// </summary>
    public class CompanyBackupsService
    {
        public const string MetadataTag = "<SOLMEREN_METADATA>";
        private const string TaxFormsFolder = "tax-forms";

        private readonly IConfiguration configuration;
        private readonly IDbContextFactory<ApplicationDbContext> applicationDbFactory;
        private readonly EventBus eventBus;
        private readonly ILogger<CompanyBackupsService> logger;

        public CompanyBackupsService(IConfiguration configuration, IDbContextFactory<ApplicationDbContext> applicationDbFactory, EventBus eventBus, ILogger<CompanyBackupsService> logger)
        {
            this.configuration = configuration;
            this.applicationDbFactory = applicationDbFactory;
            this.eventBus = eventBus;
            this.logger = logger;
        }

        /// <summary>
        /// The backups folder of a company, or the backups folder itself when no company is given.
        /// </summary>
        public Task<string> GetBackupsPathAsync(string companyId = null)
        {
            var root = configuration["Backups:Path"];
            if (string.IsNullOrWhiteSpace(root))
            {
                root = "backups";
            }

            return Task.FromResult(string.IsNullOrEmpty(companyId) ? root : Path.Combine(root, companyId));
        }

        /// <summary>
        /// The backups of a company, newest first; with allCompanies the backups of every company
        /// and those that belong to none.
        /// </summary>
        public async Task<List<CompanyBackup>> FindBackupFilesAsync(string companyId, bool allCompanies)
        {
            var backups = new List<CompanyBackup>();
            if (allCompanies)
            {
                var root = await GetBackupsPathAsync();
                if (Directory.Exists(root))
                {
                    backups.AddRange(ListBackups(root, null));
                    foreach (var folder in Directory.GetDirectories(root).Select(Path.GetFileName).Where(f => f != TaxFormsFolder))
                    {
                        backups.AddRange(ListBackups(Path.Combine(root, folder), folder));
                    }
                }
            }
            else
            {
                backups.AddRange(ListBackups(await GetBackupsPathAsync(companyId), companyId));
            }

            return backups.OrderByDescending(b => b.Created).ToList();
        }

        /// <summary>
        /// Dumps the company's database into a new backup file that starts with the metadata header.
        /// </summary>
        public async Task<CompanyBackup> RunBackupNowAsync(string companyId)
        {
            var connection = GetCompanyConnection(companyId);
            var company = await applicationDbFactory.CreateDbContext().Companies.AsNoTracking().FirstOrDefaultAsync(c => c.Id == companyId);

            var folder = await GetBackupsPathAsync(companyId);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, $"{DateTime.Now:yyyyMMdd-HHmmss}.sql");

            try
            {
                await using (var file = File.Create(path))
                {
                    var metadata = JsonConvert.SerializeObject(new CompanyBackupMetadata { CompanyId = companyId, CompanyName = company?.Name });
                    var header = $"-- {MetadataTag}\n-- {DateTime.Now:O}\n-- {metadata}\n-- </SOLMEREN_METADATA>\n";
                    var headerBytes = Encoding.UTF8.GetBytes(header);
                    await file.WriteAsync(headerBytes);
                    await DumpAsync(connection, file);
                }
            }
            catch
            {
                File.Delete(path);
                throw;
            }

            logger.LogInformation("Backup {Path} of company {CompanyId} written.", path, companyId);
            return ToCompanyBackup(new FileInfo(path), companyId);
        }

        /// <summary>
        /// Replaces the company's database with the content of one of its backups.
        /// </summary>
        public async Task RestoreBackupAsync(string backupName, string companyId)
        {
            try
            {
                var path = GetFileInside(await GetBackupsPathAsync(companyId), backupName);
                // The database is dropped only when there is a backup to fill it again.
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException($"The backup {backupName} was not found.", path);
                }
                await eventBus.PublishAsync(new CompanyRestoreEvent { CompanyId = companyId, Status = Status.Started, Log = $"Restoring {backupName}..." });

                var connection = GetCompanyConnection(companyId);
                await RecreateDatabaseAsync(connection);
                await RestoreFileAsync(path, connection);

                await eventBus.PublishAsync(new CompanyRestoreEvent { CompanyId = companyId, Status = Status.Finished, Log = $"{backupName} restored." });
            }
            catch (Exception e)
            {
                logger.LogError(e, "Restoring backup {BackupName} of company {CompanyId} failed.", backupName, companyId);
                await eventBus.PublishAsync(new CompanyRestoreEvent { CompanyId = companyId, Status = Status.Error, Log = "Restore aborted with errors: " + e.Message });
            }
        }

        public async Task DeleteBackupAsync(string backupName, string companyId)
        {
            var path = GetFileInside(await GetBackupsPathAsync(companyId), backupName);
            File.Delete(path);
        }

        /// <summary>
        /// Stores an uploaded backup in the company's folder, or in the backups folder itself when
        /// no company is given.
        /// </summary>
        public async Task<CompanyBackup> CreateBackupFromStreamAsync(Stream stream, string fileName, string companyId = null)
        {
            var path = await SaveStreamAsync(stream, await GetBackupsPathAsync(companyId), fileName);
            return ToCompanyBackup(new FileInfo(path), companyId);
        }

        public async Task<BackupFileInfo> CreateTaxFormsBackupFromStreamAsync(Stream stream, string fileName)
        {
            var path = await SaveStreamAsync(stream, Path.Combine(await GetBackupsPathAsync(), TaxFormsFolder), fileName);
            var info = new FileInfo(path);
            return new BackupFileInfo { Name = info.Name, Size = info.Length, Created = info.CreationTime };
        }

        /// <summary>
        /// Runs a tax-forms backup against the databases of the companies of one legacy server, or
        /// of every company when legacyServerId is "All".
        /// </summary>
        public void RestoreTaxFormsBackup(string backupName, string legacyServerId)
        {
            var path = GetFileInside(Path.Combine(GetBackupsPathAsync().Result, TaxFormsFolder), backupName);
            using var context = applicationDbFactory.CreateDbContext();
            var companies = context.Companies.AsNoTracking();
            if (legacyServerId != "All")
            {
                var server = context.LegacyServers.AsNoTracking().FirstOrDefault(s => s.Id == legacyServerId)
                             ?? throw new ArgumentException($"Legacy server {legacyServerId} was not found.");
                companies = companies.Where(c => c.LegacyServerNumber == server.Number);
            }

            foreach (var company in companies.ToList())
            {
                RestoreFileAsync(path, GetCompanyConnection(company.Id)).GetAwaiter().GetResult();
                logger.LogInformation("Tax forms {BackupName} restored to company {CompanyId}.", backupName, company.Id);
            }
        }

        public async Task<IActionResult> DownloadBackupAsync(string backupName, string companyId)
        {
            return Download(await GetBackupsPathAsync(companyId), backupName);
        }

        /// <summary>
        /// Sends a backup file of the given folder; names that lead outside the folder are refused.
        /// </summary>
        internal static IActionResult Download(string folder, string backupName)
        {
            var path = GetFileInside(folder, backupName);
            if (!File.Exists(path))
            {
                return new NotFoundResult();
            }

            return new PhysicalFileResult(path, "application/octet-stream") { FileDownloadName = Path.GetFileName(path) };
        }

        /// <summary>
        /// Writes a plain SQL dump of the database to the stream. It starts with the database's own
        /// settings (ALTER DATABASE ... SET), which pg_dump leaves out unless it also writes the
        /// CREATE DATABASE: psql gives them to the database the dump is restored into.
        /// </summary>
        public async Task DumpAsync(PostgresConnectionInfo connection, Stream output)
        {
            await using (var conn = new NpgsqlConnection(connection.ToString()))
            {
                await conn.OpenAsync();
                // Each value is set in the session first, as ALTER DATABASE ... FROM CURRENT then
                // stores it in its own syntax (a list of schemas for search_path, for instance).
                await using var command = new NpgsqlCommand(@"SELECT coalesce(string_agg(format(E'BEGIN;\nSELECT pg_catalog.set_config(%1$L, %2$L, true);\nALTER DATABASE :""DBNAME"" SET %1$I FROM CURRENT;\nCOMMIT;\n',
    split_part(setting, '=', 1), substr(setting, strpos(setting, '=') + 1)), ''), '')
FROM pg_db_role_setting, unnest(setconfig) AS setting
WHERE setdatabase = (SELECT oid FROM pg_database WHERE datname = current_database()) AND setrole = 0", conn);
                await output.WriteAsync(Encoding.UTF8.GetBytes((string)await command.ExecuteScalarAsync()));
            }

            await RunToolAsync("pg_dump", connection, new[] { "--format=plain", "--no-owner", "--no-privileges" }, output);
        }

        /// <summary>
        /// Runs a backup file against the database: a custom-format archive with pg_restore, a
        /// plain SQL file with psql. The first error stops the restore.
        /// </summary>
        public Task RestoreFileAsync(string path, PostgresConnectionInfo connection)
        {
            if (IsArchive(path))
            {
                return RunToolAsync("pg_restore", connection, new[] { "--no-owner", "--no-privileges", "--exit-on-error", path });
            }

            return RunToolAsync("psql", connection, new[] { "--quiet", "--set", "ON_ERROR_STOP=1", "--file", path });
        }

        /// <summary>
        /// Drops the database, closing the sessions still open on it, and creates it again empty.
        /// </summary>
        public async Task RecreateDatabaseAsync(PostgresConnectionInfo connection)
        {
            await ExecuteOnServerAsync(connection, $"DROP DATABASE IF EXISTS {QuoteDatabase(connection)} WITH (FORCE)");
            // Pooled connections to the dropped database are dead.
            NpgsqlConnection.ClearAllPools();
            await CreateDatabaseAsync(connection);
        }

        /// <summary>
        /// Creates the empty database; fails when it exists already.
        /// </summary>
        public Task CreateDatabaseAsync(PostgresConnectionInfo connection)
        {
            return ExecuteOnServerAsync(connection, $"CREATE DATABASE {QuoteDatabase(connection)}");
        }

        /// <summary>
        /// Runs a statement on the server's "postgres" database, as statements about whole
        /// databases cannot run in the database they are about.
        /// </summary>
        private static async Task ExecuteOnServerAsync(PostgresConnectionInfo connection, string sql)
        {
            var server = new PostgresConnectionInfo(connection.ToString()) { Database = "postgres" };
            await using var conn = new NpgsqlConnection(server.ToString());
            await conn.OpenAsync();
            await using var command = new NpgsqlCommand(sql, conn);
            await command.ExecuteNonQueryAsync();
        }

        private static string QuoteDatabase(PostgresConnectionInfo connection)
        {
            return "\"" + connection.Database.Replace("\"", "\"\"") + "\"";
        }

        public PostgresConnectionInfo GetCompanyConnection(string companyId)
        {
            var connectionString = configuration.GetConnectionString(companyId);
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ApplicationException($"Invalid company ID {companyId}");
            }

            return new PostgresConnectionInfo(connectionString);
        }

        private static async Task<string> SaveStreamAsync(Stream stream, string folder, string fileName)
        {
            Directory.CreateDirectory(folder);
            var path = GetFileInside(folder, Path.GetFileName(fileName));
            await using (var file = File.Create(path))
            {
                await stream.CopyToAsync(file);
            }

            return path;
        }

        private static string GetFileInside(string folder, string name)
        {
            var root = Path.GetFullPath(folder);
            var path = Path.GetFullPath(Path.Combine(root, name ?? string.Empty));
            var rootWithSeparator = Path.EndsInDirectorySeparator(root) ? root : root + Path.DirectorySeparatorChar;
            if (!path.StartsWith(rootWithSeparator, StringComparison.Ordinal))
            {
                throw new UnauthorizedAccessException($"The backup {name} is not in the backups folder.");
            }

            return path;
        }

        private static IEnumerable<CompanyBackup> ListBackups(string folder, string companyId)
        {
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<CompanyBackup>();
            }

            return new DirectoryInfo(folder).GetFiles().Select(f => ToCompanyBackup(f, companyId));
        }

        private static CompanyBackup ToCompanyBackup(FileInfo file, string companyId)
        {
            return new CompanyBackup
            {
                Name = file.Name,
                Size = file.Length,
                Created = file.CreationTime,
                CompanyId = companyId,
                CompanyName = ReadMetadata(file.FullName)?.CompanyName
            };
        }

        /// <summary>
        /// The metadata of the header lines at the top of a plain backup; null when there is none.
        /// </summary>
        private static CompanyBackupMetadata ReadMetadata(string path)
        {
            if (IsArchive(path))
            {
                return null;
            }

            var lines = File.ReadLines(path).Take(4).ToList();
            if (lines.Count < 3 || !lines[0].Contains(MetadataTag))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<CompanyBackupMetadata>(lines[2].Replace("-- ", ""));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Custom-format archives of pg_dump start with "PGDMP".
        /// </summary>
        private static bool IsArchive(string path)
        {
            var signature = new byte[5];
            using var file = File.OpenRead(path);
            return file.Read(signature, 0, signature.Length) == signature.Length && Encoding.ASCII.GetString(signature) == "PGDMP";
        }

        private static async Task RunToolAsync(string tool, PostgresConnectionInfo connection, IEnumerable<string> arguments, Stream output = null)
        {
            var startInfo = new ProcessStartInfo(tool)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            startInfo.ArgumentList.Add("--host=" + connection.Server);
            startInfo.ArgumentList.Add("--port=" + connection.Port);
            startInfo.ArgumentList.Add("--username=" + connection.UserId);
            startInfo.ArgumentList.Add("--dbname=" + connection.Database);
            startInfo.ArgumentList.Add("--no-password");
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }
            // The password goes through the environment so that it is not on the command line.
            startInfo.Environment["PGPASSWORD"] = connection.Password;

            using var process = Process.Start(startInfo);
            var error = process.StandardError.ReadToEndAsync();
            if (output != null)
            {
                await process.StandardOutput.BaseStream.CopyToAsync(output);
            }
            else
            {
                await process.StandardOutput.ReadToEndAsync();
            }

            await process.WaitForExitAsync();
            if (process.ExitCode != 0)
            {
                throw new ApplicationException($"{tool} exited with code {process.ExitCode}: {await error}");
            }
        }
    }
}
