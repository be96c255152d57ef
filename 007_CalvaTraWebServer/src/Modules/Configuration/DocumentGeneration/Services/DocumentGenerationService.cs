using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Lib.Exceptions;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services;
using CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Models;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Services
{
    /// <summary>
    /// The documents the enabled generators of an entity produce for one of its transactions. The
    /// transaction is loaded through the entity's document generator service, so an unknown entity
    /// or transaction is refused.
    /// </summary>
    public class DocumentGenerationService
    {
        private readonly DocumentGeneratorServiceProvider serviceProvider;
        private readonly DocumentGeneratorProvider generatorProvider;
        private readonly DocumentGeneratorInfoService infoService;
        private readonly IServiceProvider services;

        public DocumentGenerationService(DocumentGeneratorServiceProvider serviceProvider, DocumentGeneratorProvider generatorProvider,
            DocumentGeneratorInfoService infoService, IServiceProvider services)
        {
            this.serviceProvider = serviceProvider;
            this.generatorProvider = generatorProvider;
            this.infoService = infoService;
            this.services = services;
        }

        public async Task<IEnumerable<DocumentInfoResult>> ListDocuments(string entityId, string transactionId)
        {
            var info = serviceProvider.Select(s => s.Value).FirstOrDefault(s => s.Entity.Name == entityId)
                       ?? throw new NotFoundException("DocumentGenerationEntity", entityId);

            // The transaction id is read as the key type of the entity's service (e.g. an invoice
            // number).
            dynamic service = services.GetRequiredService(info.Service);
            var keyType = info.Service.GetMethod("GetEntity")!.GetParameters()[0].ParameterType;
            object entity = await service.GetEntity((dynamic)Convert.ChangeType(transactionId, keyType, CultureInfo.InvariantCulture));
            if (entity == null)
            {
                throw new NotFoundException(entityId, transactionId);
            }

            var generators = generatorProvider.Where(g => g.EntityId == entityId).ToList();
            var enabled = await infoService.AreEnabled(generators);

            return generators.Where(g => enabled[g])
                .Select(g => new DocumentInfoResult
                {
                    EntityId = entityId,
                    GeneratorId = g.GeneratorId,
                    TransactionId = transactionId
                })
                .ToList();
        }
    }
}
