/*
 * Sends the legacy-server delete mutation for a single id. ExecuteAsync and Watch both call
 * CreateRequest(string). That method rejects a null id, formats it with the "String" input
 * formatter, and stores it under the "id" variable. The map is then wrapped in an OperationRequest
 * with the shared document and its hash. The injected executor either awaits one result or returns
 * an observable stream. The explicit factory Create method lets the executor build a request from
 * a variable map that is already prepared.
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
    public partial class LegacyServerDeleteMutation
        : ILegacyServerDeleteMutation
    {
        /// <summary>
        /// The single channel through which every legacy-server delete request is sent.
        /// </summary>
        private readonly global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteResult> _operationExecutor;
        /// <summary>
        /// Resolved once in the constructor and used for each id that gets formatted.
        /// </summary>
        private readonly global::StrawberryShake.Serialization.IInputValueFormatter _stringFormatter;

        public LegacyServerDeleteMutation(
            global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteResult> operationExecutor,
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            // Rejects a null executor when the object is built, so a later send can never find it
            // missing.
            _operationExecutor = operationExecutor
                ?? throw new global::System.ArgumentNullException(nameof(operationExecutor));
            // The "String" formatter corresponds to the GraphQL String scalar that the id is sent
            // as.
            _stringFormatter = serializerResolver.GetInputValueFormatter("String");
        }

        /// <summary>
        /// Declares the result interface that the executor should produce for requests built here.
        /// </summary>
        global::System.Type
            global::StrawberryShake.IOperationRequestFactory.ResultType { get; } =
                typeof(global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteResult);

        /// <summary>
        /// A null id throws inside the async body, so the caller sees it as a faulted task and not
        /// as an immediate exception.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteResult>> ExecuteAsync(
            string id,
            global::System.Threading.CancellationToken cancellationToken = default)
        {
            var request = CreateRequest(
                id);

            return await _operationExecutor
                .ExecuteAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the same request as ExecuteAsync, but streams results through an observable. A
        /// null id throws straight away because this method is not async.
        /// </summary>
        public global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteResult>> Watch(
            string id,
            global::System.Nullable<global::StrawberryShake.ExecutionStrategy> strategy = null)
        {
            var request = CreateRequest(
                id);

            return _operationExecutor.Watch(request, strategy);
        }



        /// <summary>
        /// Puts exactly one entry, keyed "id", into the variable map; the key must match the
        /// document's variable name.
        /// </summary>
        private global::StrawberryShake.OperationRequest CreateRequest(string id)
        {
            var variables = new global::System.Collections.Generic.Dictionary<string, object?>();
            variables.Add("id", FormatId(id));

            return CreateRequest(variables);
        }

        /// <summary>
        /// The operation name and the hash id come from the singleton document, so repeated
        /// requests for this mutation are identical apart from their variables.
        /// </summary>
        private global::StrawberryShake.OperationRequest CreateRequest(global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
        {
            return new global::StrawberryShake.OperationRequest(
                id: global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.LegacyServerDeleteMutationDocument.Instance.Hash.Value,
                name: "LegacyServerDelete",
                document: global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.LegacyServerDeleteMutationDocument.Instance,
                variables: variables,
                extensions: null,
                strategy: global::StrawberryShake.RequestStrategy.Default);
        }

        /// <summary>
        /// A null value throws ArgumentNullException. Every other string goes through the shared
        /// formatter without change.
        /// </summary>
        private object? FormatId(string value)
        {
            if (value is null)
            {
                throw new global::System.ArgumentNullException(nameof(value));
            }

            return _stringFormatter.Format(value);
        }

        /// <summary>
        /// Hands the given map over unformatted, so its values must already be in wire form.
        /// </summary>
        global::StrawberryShake.OperationRequest global::StrawberryShake.IOperationRequestFactory.Create(
            global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
            => CreateRequest(variables);
    }
}
