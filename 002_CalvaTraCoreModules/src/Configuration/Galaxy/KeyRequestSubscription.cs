/*
 * Defines a subscription and how it is started. The document class supplies the operation text as
 * UTF-8 bytes, a hash and the Subscription kind through one shared instance. The operation class
 * formats a ServerInfoInput with the formatter resolved for that type, stores it under
 * "serverInfo", and hands the resulting OperationRequest to the executor's Watch. It offers no
 * ExecuteAsync, so results arrive only through the returned observable, typed as
 * IKeyRequestResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using StrawberryShake;
using StrawberryShake.Serialization;
using State = CalvaTra.Core.Modules.Configuration.Galaxy.State;

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class KeyRequestSubscriptionDocument
        : global::StrawberryShake.IDocument
    {
        /// <summary>
        /// The Value of this hash is used as the request id for every KeyRequest request.
        /// </summary>
        public global::StrawberryShake.DocumentHash Hash { get; } = new global::StrawberryShake.DocumentHash("md5Hash", "50d92ee7441ac8532018e4cb04be127d");
        /// <summary>
        /// Private, so Instance is the only object of this type.
        /// </summary>
        private KeyRequestSubscriptionDocument()
        {
        }

        public global::StrawberryShake.OperationKind Kind => global::StrawberryShake.OperationKind.Subscription;

        /// <summary>
        /// Each read builds a fresh array behind the span, so the stored text cannot be altered
        /// through it; ToString decodes these bytes as UTF-8.
        /// </summary>
        public global::System.ReadOnlySpan<byte> Body => new byte[]
        {
            115,117,98,115,99,114,105,112,116,105,111,110,32,75,101,121,82,101,
            113,117,101,115,116,40,36,115,101,114,118,101,114,73,110,102,111,58,
            32,83,101,114,118,101,114,73,110,102,111,73,110,112,117,116,33,41,32,
            123,32,107,101,121,82,101,113,117,101,115,116,40,115,101,114,118,101,
            114,73,110,102,111,58,32,36,115,101,114,118,101,114,73,110,102,111,41,
            32,123,32,95,95,116,121,112,101,110,97,109,101,32,105,115,82,101,97,
            100,121,32,115,101,99,114,101,116,32,125,32,125
        };

        public override string ToString()
        {
            return global::System.Text.Encoding.UTF8.GetString(Body);
        }

        public static KeyRequestSubscriptionDocument Instance { get; } = new KeyRequestSubscriptionDocument();
    }
}
namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class KeyRequestSubscription
        : global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestSubscription
        , global::StrawberryShake.IOperationRequestFactory
    {
        private readonly global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult> _operationExecutor;
        private readonly global::StrawberryShake.Serialization.IInputValueFormatter _serverInfoInputFormatter;
        global::System.Type global::StrawberryShake.IOperationRequestFactory.ResultType { get; } = typeof(global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult);
        public KeyRequestSubscription(
            global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult> operationExecutor,
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            _operationExecutor = operationExecutor ?? throw new global::System.ArgumentNullException(nameof(operationExecutor));
            // The formatter is looked up once by the type name "ServerInfoInput" and reused for
            // every request; the resolver itself is not kept.
            _serverInfoInputFormatter = serializerResolver.GetInputValueFormatter("ServerInfoInput");
        }
        public global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>> Watch(
            global::CalvaTra.Core.Modules.Configuration.Galaxy.ServerInfoInput serverInfo,
            global::StrawberryShake.ExecutionStrategy? strategy = null)
        {
            global::StrawberryShake.OperationRequest request = CreateRequest(serverInfo);
            // The observable comes straight from the executor, and a null strategy is passed
            // through and left to the executor.
            return _operationExecutor.Watch(request, strategy);
        }
        private global::StrawberryShake.OperationRequest CreateRequest(global::CalvaTra.Core.Modules.Configuration.Galaxy.ServerInfoInput serverInfo)
        {
            var variables = new global::System.Collections.Generic.Dictionary<string, object?>();
            // FormatServerInfo runs first, so a null serverInfo throws ArgumentNullException
            // before any request is built or watched.
            variables.Add("serverInfo", FormatServerInfo(serverInfo));
            return CreateRequest(variables);
        }
        private global::StrawberryShake.OperationRequest CreateRequest(
            global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
        {
            // The request id is the document hash value and the name is fixed to "KeyRequest"; no
            // files are attached.
            return new global::StrawberryShake.OperationRequest(
                id: global::CalvaTra.Core.Modules.Configuration.Galaxy.KeyRequestSubscriptionDocument.Instance.Hash.Value,
                name: "KeyRequest",
                document: global::CalvaTra.Core.Modules.Configuration.Galaxy.KeyRequestSubscriptionDocument.Instance,
                variables: variables,
                files: null,
                strategy: global::StrawberryShake.RequestStrategy.Default);
        }
        private object FormatServerInfo(global::CalvaTra.Core.Modules.Configuration.Galaxy.ServerInfoInput value)
        {
            if (value is null)
            {
                throw new global::System.ArgumentNullException(nameof(value));
            }

            // The formatter's output, not the ServerInfoInput object itself, is what goes into the
            // variables map.
            return _serverInfoInputFormatter.Format(value);
        }
        /// <summary>
        /// Accepts variables that are already formatted and skips FormatServerInfo, so no null
        /// check on serverInfo applies on this path.
        /// </summary>
        global::StrawberryShake.OperationRequest global::StrawberryShake.IOperationRequestFactory.Create(global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
        {
            return CreateRequest(variables);
        }
    }
}
