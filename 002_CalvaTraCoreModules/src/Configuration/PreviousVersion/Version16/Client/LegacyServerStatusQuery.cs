/*
 * Runs the legacy-server status query, which takes no arguments. ExecuteAsync and Watch both build
 * a request with no variables around the shared document singleton, using its hash as the request
 * id. They then hand that request to the injected executor, for a single result or an observable
 * stream. The explicit factory Create method produces the same request no matter which variables
 * it is given.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using StrawberryShake;
using StrawberryShake.Transport.Http;
using StrawberryShake.Transport.WebSockets;
using StrawberryShake.Serialization;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class LegacyServerStatusQuery
        : ILegacyServerStatusQuery
    {
        /// <summary>
        /// Sends every status request and maps the response to the status result interface.
        /// </summary>
        private readonly global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatusResult> _operationExecutor;

        public LegacyServerStatusQuery(
            global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatusResult> operationExecutor)
        {
            // A null executor is rejected at construction time. Unlike the two mutations, this
            // class needs no serializer resolver, because it formats no input.
            _operationExecutor = operationExecutor
                ?? throw new global::System.ArgumentNullException(nameof(operationExecutor));
        }

        /// <summary>
        /// Names the result interface that requests built by this factory produce.
        /// </summary>
        global::System.Type
            global::StrawberryShake.IOperationRequestFactory.ResultType { get; } =
                typeof(global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatusResult);

        /// <summary>
        /// Every call builds an identical request, because the query has no inputs.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatusResult>> ExecuteAsync(
            global::System.Threading.CancellationToken cancellationToken = default)
        {
            var request = CreateRequest();

            return await _operationExecutor
                .ExecuteAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The strategy may be null, which leaves the choice of execution strategy to the executor.
        /// </summary>
        public global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatusResult>> Watch(
            global::System.Nullable<global::StrawberryShake.ExecutionStrategy> strategy = null)
        {
            var request = CreateRequest();

            return _operationExecutor.Watch(request, strategy);
        }



        /// <summary>
        /// Passes null because there is no variable map to build for this query.
        /// </summary>
        private global::StrawberryShake.OperationRequest CreateRequest()
        {
            return CreateRequest(null);
        }

        /// <summary>
        /// The request is always sent with variables set to null, so the parameter has no effect on
        /// what goes out.
        /// </summary>
        private global::StrawberryShake.OperationRequest CreateRequest(global::System.Collections.Generic.IReadOnlyDictionary<string, object?>? variables)
        {
            return new global::StrawberryShake.OperationRequest(
                id: global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.LegacyServerStatusQueryDocument.Instance.Hash.Value,
                name: "LegacyServerStatus",
                document: global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.LegacyServerStatusQueryDocument.Instance,
                variables: null,
                extensions: null,
                strategy: global::StrawberryShake.RequestStrategy.Default);
        }

        /// <summary>
        /// Ignores the map it receives and returns the same request as the typed methods.
        /// </summary>
        global::StrawberryShake.OperationRequest global::StrawberryShake.IOperationRequestFactory.Create(
            global::System.Collections.Generic.IReadOnlyDictionary<string, object?>? variables)
            => CreateRequest();
    }
}
