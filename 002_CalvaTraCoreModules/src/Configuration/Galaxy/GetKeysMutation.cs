/*
 * Defines one mutation and how it is sent. The document class holds the operation text as UTF-8
 * bytes, its hash and its kind in a single shared instance. The operation class turns a version
 * string into a one-entry variables map and wraps it with that instance in an OperationRequest. It
 * then passes the request to the injected executor, either once through ExecuteAsync or as an
 * observable through Watch, with results typed as IGetKeysResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using StrawberryShake;
using StrawberryShake.Serialization;
using State = CalvaTra.Core.Modules.Configuration.Galaxy.State;

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GetKeysMutationDocument
        : global::StrawberryShake.IDocument
    {
        /// <summary>
        /// The Value of this hash becomes the request id in CreateRequest, and it travels together
        /// with the "md5Hash" label.
        /// </summary>
        public global::StrawberryShake.DocumentHash Hash { get; } = new global::StrawberryShake.DocumentHash("md5Hash", "1d7882ef3268caa8da88e8dd1659d72a");
        /// <summary>
        /// The private constructor leaves Instance as the only object of this type, and every
        /// request shares it.
        /// </summary>
        private GetKeysMutationDocument()
        {
        }

        public global::StrawberryShake.OperationKind Kind => global::StrawberryShake.OperationKind.Mutation;

        /// <summary>
        /// Each read allocates a new array and wraps it in a span, so callers cannot change the
        /// stored text; ToString decodes the same bytes as UTF-8.
        /// </summary>
        public global::System.ReadOnlySpan<byte> Body => new byte[]
        {
            109,117,116,97,116,105,111,110,32,71,101,116,75,101,121,115,40,36,118,
            101,114,115,105,111,110,58,32,83,116,114,105,110,103,33,41,32,123,32,
            109,97,99,104,105,110,101,75,101,121,115,71,101,110,101,114,97,116,101,
            40,115,101,114,118,101,114,86,101,114,115,105,111,110,58,32,36,118,
            101,114,115,105,111,110,41,32,125
        };

        public override string ToString()
        {
            return global::System.Text.Encoding.UTF8.GetString(Body);
        }

        public static GetKeysMutationDocument Instance { get; } = new GetKeysMutationDocument();
    }
}
namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GetKeysMutation
        : global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysMutation
        , global::StrawberryShake.IOperationRequestFactory
    {
        private readonly global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult> _operationExecutor;
        private readonly global::StrawberryShake.Serialization.IInputValueFormatter _stringFormatter;
        global::System.Type global::StrawberryShake.IOperationRequestFactory.ResultType { get; } = typeof(global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult);
        public GetKeysMutation(
            global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult> operationExecutor,
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            _operationExecutor = operationExecutor ?? throw new global::System.ArgumentNullException(nameof(operationExecutor));
            // The resolver is used only here, to fetch the formatter for the String type, and is
            // not kept. A null resolver fails with NullReferenceException rather than
            // ArgumentNullException.
            _stringFormatter = serializerResolver.GetInputValueFormatter("String");
        }
        public async global::System.Threading.Tasks.Task<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>> ExecuteAsync(
            string version,
            global::System.Threading.CancellationToken cancellationToken = default)
        {
            global::StrawberryShake.OperationRequest request = CreateRequest(version);
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return await _operationExecutor.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        }
        public global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>> Watch(
            string version,
            global::StrawberryShake.ExecutionStrategy? strategy = null)
        {
            global::StrawberryShake.OperationRequest request = CreateRequest(version);
            // Returns the executor's observable as it is; a null strategy is passed through
            // unchanged.
            return _operationExecutor.Watch(request, strategy);
        }
        private global::StrawberryShake.OperationRequest CreateRequest(string version)
        {
            var variables = new global::System.Collections.Generic.Dictionary<string, object?>();
            // FormatVersion runs before the request exists, so a null version throws here and
            // nothing reaches the executor. For version "2.0" the map holds a single entry keyed
            // "version", whose value is whatever the String formatter returns for "2.0".
            variables.Add("version", FormatVersion(version));
            return CreateRequest(variables);
        }
        private global::StrawberryShake.OperationRequest CreateRequest(
            global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
        {
            // The request id comes from the document hash and the name is fixed to "GetKeys"; no
            // files are attached.
            return new global::StrawberryShake.OperationRequest(
                id: global::CalvaTra.Core.Modules.Configuration.Galaxy.GetKeysMutationDocument.Instance.Hash.Value,
                name: "GetKeys",
                document: global::CalvaTra.Core.Modules.Configuration.Galaxy.GetKeysMutationDocument.Instance,
                variables: variables,
                files: null,
                strategy: global::StrawberryShake.RequestStrategy.Default);
        }
        private object FormatVersion(string value)
        {
            if (value is null)
            {
                throw new global::System.ArgumentNullException(nameof(value));
            }

            return _stringFormatter.Format(value);
        }
        /// <summary>
        /// Builds a request from variables that are already formatted and bypasses FormatVersion,
        /// so no null check on the version happens on this path.
        /// </summary>
        global::StrawberryShake.OperationRequest global::StrawberryShake.IOperationRequestFactory.Create(global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
        {
            return CreateRequest(variables);
        }
    }
}
