/*
 * Connects local companies and this server to Galaxy through IGalaxyClient and
 * GalaxyConnectionService. Company name updates become input records and are queued as Hangfire
 * jobs; the job calls the client and logs a failure instead of throwing. GetKeys asks for machine
 * keys for this server version, logs any errors, and returns an empty list when no data comes
 * back. Server assignment opens a connection that carries machine and company details unless
 * already connected.
 */
using Hangfire;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Companies.Repositories;
using CalvaTra.Core.Modules.Configuration.Licensing.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.Services
{
    public class GalaxyService
    {
        private readonly GalaxyConnectionService galaxyConnection;
        private readonly MachineInfoService machineInfoService;
        private readonly ICompanyRepository companyRepository;
        private readonly IGalaxyClient galaxyClient;
        private readonly ILogger<GalaxyService> logger;

        public GalaxyService(GalaxyConnectionService galaxyConnection, MachineInfoService machineInfoService, ICompanyRepository companyRepository, IGalaxyClient galaxyClient, ILogger<GalaxyService> logger)
        {
            this.galaxyConnection = galaxyConnection;
            this.machineInfoService = machineInfoService;
            this.companyRepository = companyRepository;
            this.galaxyClient = galaxyClient;
            this.logger = logger;
        }

        #region UpdateCompanyNames
        /// <summary>
        /// Guid.Parse throws FormatException on a malformed Id or GalaxyCompanyId before anything
        /// is queued, and a null GalaxyCompanyId becomes a null Id. ToList materializes the records
        /// so the job argument is a concrete list.
        /// </summary>
        public void UpdateCompanyNames(IEnumerable<Company> companies)
        {
            var input = companies.Select(c => new CompanyLocalNameInput
            {
                Id = c.GalaxyCompanyId != null ? Guid.Parse(c.GalaxyCompanyId) : null,
                LocalId = Guid.Parse(c.Id),
                LocalName = c.Name
            }).ToList();
            // The argument is a List<CompanyLocalNameInput>, so this resolves to the List overload
            // below, and the queued job performs the client call.
            BackgroundJob.Enqueue(() => UpdateCompanyNames(input));
        }
        public void UpdateCompanyNames(Company company)
        {
            UpdateCompanyNames(new[] { company });
        }

        public async Task UpdateCompanyNames(List<CompanyLocalNameInput> names)
        {
            try
            {
                await galaxyClient.UpdateCompanyName.ExecuteAsync(names);
            }
            catch (Exception e)
            {
                // Only the message is logged and the exception is swallowed, so the job completes
                // without rethrowing.
                logger.LogError("Galaxy Error: {Message}", e.Message);
            }
        }
        #endregion

        public async Task<IReadOnlyList<string>> GetKeys()
        {
            var keys = await galaxyClient.GetKeys.ExecuteAsync(MachineInfoService.ServerVersion());
            if (keys.Errors.Any())
            {
                foreach (var error in keys.Errors)
                {
                    logger.LogError("{Error}", error.ToString());
                }
            }
            // Errors and data can arrive together. Errors are only logged, and any data is still
            // returned.
            return keys.Data != null ? keys.Data.MachineKeysGenerate : new List<string>();

        }

        /// <summary>
        /// Returns true exactly when the connection reports that it is connected.
        /// </summary>
        public bool IsAwaitingServerAssignment()
        {
            return galaxyConnection.IsConnected();
        }

        public async Task ServerAssignmentStart()
        {
            // Returns early when already connected, so repeated calls do not reconnect or re-query
            // companies.
            if (IsAwaitingServerAssignment()) return;
            var companies = (await companyRepository.GetCompanies()).Select(c =>
            {
                return new CompanyInfoInput
                {
                    Id = Guid.Parse(c.Id),
                    Name = c.Name
                };
            }).ToList();

            galaxyConnection.Connect(new ServerInfoInput
            {
                MachineId = machineInfoService.GetMachineIdPublic(),
                Version = MachineInfoService.ServerVersion(),
                Name = MachineInfoService.GetMachineName(),
                Companies = companies
            });
        }
        /// <summary>
        /// Disconnects unconditionally, whatever the current state.
        /// </summary>
        public void ServerAssignmentStop()
        {
            galaxyConnection.Disconnect();
        }


    }
}
