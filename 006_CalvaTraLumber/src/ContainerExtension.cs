/*
 * Registers the lumber module with the dependency injection container. Mappers are found by
 * scanning this assembly, and the validation service, repository and board service each get one
 * instance per scope.
 */
using CalvaTra.Core.Configuration;
using CalvaTra.Lumber.Repositories;
using CalvaTra.Lumber.Services;
using CalvaTra.Lumber.Validation;
using Microsoft.Extensions.DependencyInjection;
using SolidMapper;

namespace CalvaTra.Lumber
{
    public static class ContainerExtension
    {
        public static void AddLumberServices(this IServiceCollection services)
        {
            services.AddSolidMapper(typeof(ContainerExtension).Assembly);

            services.AddScoped<BoardValidationService>();

            services.AddScoped<IBoardsRepository, BoardsRepository>();

            services.AddScoped<IBoardsService, BoardsService>();
        }
    }
}
