using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System;
using System.Net.Http;
using CalvaTra.Core.Modules.Configuration.Galaxy;
using CalvaTra.Core.Modules.Configuration.Galaxy.State;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using StrawberryShake;
using StrawberryShake.Serialization;
using StrawberryShake.Transport.Http;
using StrawberryShake.Transport.WebSockets;
namespace Microsoft.Extensions.DependencyInjection
{
    [GeneratedCode("StrawberryShake", "12.16.0.0")]
    public static class GalaxyClientServiceCollectionExtensions
    {
        public static IClientBuilder<GalaxyClientStoreAccessor> AddGalaxyClient(
            this IServiceCollection services,
            ExecutionStrategy strategy = ExecutionStrategy.NetworkOnly)
        {
            var serviceCollection = new ServiceCollection();

            services
                .AddSingleton<ClientServiceProvider>(sp =>
                {
                    ConfigureClientDefault(sp, serviceCollection, strategy);

                    return new ClientServiceProvider(serviceCollection.BuildServiceProvider());
                });

            services
                .AddSingleton(sp => new GalaxyClientStoreAccessor(
                    sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<IOperationStore>(),
                    sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<IEntityStore>(),
                    sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<IEntityIdSerializer>(),
                    sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<IEnumerable<IOperationRequestFactory>>(),
                    sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<IEnumerable<IOperationResultDataFactory>>()));

            services
                .AddSingleton(sp => sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<GetKeysMutation>());

            services
                .AddSingleton(sp => sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<KeyRequestSubscription>());

            services
                .AddSingleton(sp => sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<UpdateCompanyNameMutation>());

            services
                .AddSingleton(sp => sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<GalaxyClient>());

            services
                .AddSingleton(sp => sp.GetRequiredService<ClientServiceProvider>().GetRequiredService<IGalaxyClient>());


            return new ClientBuilder<GalaxyClientStoreAccessor>("GalaxyClient", services, serviceCollection);
        }

        private static IServiceCollection ConfigureClientDefault(
            IServiceProvider parentServices,
            ServiceCollection services,
            ExecutionStrategy strategy = ExecutionStrategy.NetworkOnly)
        {
            services.TryAddSingleton<IEntityStore, EntityStore>();
            services.TryAddSingleton<IOperationStore>(sp =>
                new OperationStore(sp.GetRequiredService<IEntityStore>()));

            services.AddSingleton<IWebSocketConnection>(sp =>
            {
                ISessionPool sessionPool = parentServices.GetRequiredService<ISessionPool>();
                return new WebSocketConnection(async ct => await sessionPool.CreateAsync("GalaxyClient", ct));
            });
            services.AddSingleton<IHttpConnection>(sp =>
            {
                IHttpClientFactory clientFactory =
                    parentServices.GetRequiredService<IHttpClientFactory>();
                return new HttpConnection(() => clientFactory.CreateClient("GalaxyClient"));
            });
            services.AddSingleton<ISerializer, StringSerializer>();
            services.AddSingleton<ISerializer, BooleanSerializer>();
            services.AddSingleton<ISerializer, ByteSerializer>();
            services.AddSingleton<ISerializer, ShortSerializer>();
            services.AddSingleton<ISerializer, IntSerializer>();
            services.AddSingleton<ISerializer, LongSerializer>();
            services.AddSingleton<ISerializer, FloatSerializer>();
            services.AddSingleton<ISerializer, DecimalSerializer>();
            services.AddSingleton<ISerializer, UrlSerializer>();
            services.AddSingleton<ISerializer, UUIDSerializer>();
            services.AddSingleton<ISerializer, IdSerializer>();
            services.AddSingleton<ISerializer, DateTimeSerializer>();
            services.AddSingleton<ISerializer, DateSerializer>();
            services.AddSingleton<ISerializer, ByteArraySerializer>();
            services.AddSingleton<ISerializer, TimeSpanSerializer>();
            services.AddSingleton<ISerializer, StrawberryShake.Serialization.JsonSerializer>();
            services.AddSingleton<ISerializer, CalvaTra.Core.Modules.Configuration.Galaxy.ServerInfoInputInputValueFormatter>();
            services.AddSingleton<ISerializer, CalvaTra.Core.Modules.Configuration.Galaxy.CompanyInfoInputInputValueFormatter>();
            services.AddSingleton<ISerializer, CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInputInputValueFormatter>();
            services.AddSingleton<ISerializerResolver>(sp =>
                new SerializerResolver(
                    parentServices
                        .GetRequiredService<IEnumerable<ISerializer>>()
                        .Concat(sp.GetRequiredService<IEnumerable<ISerializer>>())));
            services
                .AddSingleton<IOperationResultDataFactory<CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>, CalvaTra.Core.Modules.Configuration.Galaxy.State.GetKeysResultFactory>();
            services.AddSingleton<IOperationResultDataFactory>(sp =>
                sp.GetRequiredService<IOperationResultDataFactory<CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>>());
            services
                .AddSingleton<IOperationRequestFactory>(sp =>
                    sp.GetRequiredService<CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysMutation>());
            services
                .AddSingleton<IOperationResultBuilder<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>,
                    CalvaTra.Core.Modules.Configuration.Galaxy.State.GetKeysBuilder>();
            services
                .AddSingleton<IOperationExecutor<CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>>(sp =>
                    new OperationExecutor<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>(
                        sp.GetRequiredService<IHttpConnection>(),
                        () => sp.GetRequiredService<IOperationResultBuilder<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>>(),
                        sp.GetRequiredService<IOperationStore>(),
                        strategy));
            services
                .AddSingleton<CalvaTra.Core.Modules.Configuration.Galaxy.GetKeysMutation>();
            services
                .AddSingleton<CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysMutation>(sp =>
                    sp.GetRequiredService<CalvaTra.Core.Modules.Configuration.Galaxy.GetKeysMutation>());
            services
                .AddSingleton<IOperationResultDataFactory<CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>, CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyRequestResultFactory>();
            services.AddSingleton<IOperationResultDataFactory>(sp =>
                sp.GetRequiredService<IOperationResultDataFactory<CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>>());
            services
                .AddSingleton<IOperationRequestFactory>(sp =>
                    sp.GetRequiredService<CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestSubscription>());
            services
                .AddSingleton<IOperationResultBuilder<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>,
                    CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyRequestBuilder>();
            services
                .AddSingleton<IOperationExecutor<CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>>(sp =>
                    new OperationExecutor<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>(
                        sp.GetRequiredService<IWebSocketConnection>(),
                        () => sp.GetRequiredService<IOperationResultBuilder<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>>(),
                        sp.GetRequiredService<IOperationStore>(),
                        strategy));
            services
                .AddSingleton<CalvaTra.Core.Modules.Configuration.Galaxy.KeyRequestSubscription>();
            services
                .AddSingleton<CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestSubscription>(sp =>
                    sp.GetRequiredService<CalvaTra.Core.Modules.Configuration.Galaxy.KeyRequestSubscription>());
            services
                .AddSingleton<IOperationResultDataFactory<CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>, CalvaTra.Core.Modules.Configuration.Galaxy.State.UpdateCompanyNameResultFactory>();
            services.AddSingleton<IOperationResultDataFactory>(sp =>
                sp.GetRequiredService<IOperationResultDataFactory<CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>>());
            services
                .AddSingleton<IOperationRequestFactory>(sp =>
                    sp.GetRequiredService<CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameMutation>());
            services
                .AddSingleton<IOperationResultBuilder<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>,
                    CalvaTra.Core.Modules.Configuration.Galaxy.State.UpdateCompanyNameBuilder>();
            services
                .AddSingleton<IOperationExecutor<CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>>(sp =>
                    new OperationExecutor<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>(
                        sp.GetRequiredService<IHttpConnection>(),
                        () => sp.GetRequiredService<IOperationResultBuilder<JsonDocument, CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>>(),
                        sp.GetRequiredService<IOperationStore>(),
                        strategy));
            services
                .AddSingleton<CalvaTra.Core.Modules.Configuration.Galaxy.UpdateCompanyNameMutation>();
            services
                .AddSingleton<CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameMutation>(sp =>
                    sp.GetRequiredService<CalvaTra.Core.Modules.Configuration.Galaxy.UpdateCompanyNameMutation>());
            services
                .AddSingleton<IEntityIdSerializer, CalvaTra.Core.Modules.Configuration.Galaxy.State.GalaxyClientEntityIdFactory>();
            services
                .AddSingleton<CalvaTra.Core.Modules.Configuration.Galaxy.GalaxyClient>();
            services
                .AddSingleton<CalvaTra.Core.Modules.Configuration.Galaxy.IGalaxyClient>(sp =>
                    sp.GetRequiredService<CalvaTra.Core.Modules.Configuration.Galaxy.GalaxyClient>());
            return services;
        }

        private sealed class ClientServiceProvider
            : IServiceProvider
            , IDisposable
        {
            private readonly IServiceProvider _provider;

            public ClientServiceProvider(IServiceProvider provider)
            {
                _provider = provider;
            }

            public object? GetService(Type serviceType)
            {
                return _provider.GetService(serviceType);
            }

            public void Dispose()
            {
                if (_provider is IDisposable d)
                {
                    d.Dispose();
                }
            }
        }
    }
}
