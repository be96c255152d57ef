/*
 * Sends the company-delete GraphQL mutation for one company id. ExecuteAsync and Watch build the
 * request the same way. The id is checked for null, formatted with the "String" input formatter,
 * and stored as the only entry in the variable map. It is then wrapped in an OperationRequest that
 * carries the shared document singleton, with its hash as the request id. The injected executor
 * either returns one result or gives an observable stream, and the explicit
 * IOperationRequestFactory members let it rebuild a request from a ready variable map.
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
    public partial class CompanyDeleteMutation
        : ICompanyDeleteMutation
    {
        /// <summary>
        /// Every request from this class goes out through this executor, typed to the delete result
        /// interface.
        /// </summary>
        private readonly global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteResult> _operationExecutor;
        /// <summary>
        /// Looked up once in the constructor and reused on every call to turn the id into its wire
        /// value.
        /// </summary>
        private readonly global::StrawberryShake.Serialization.IInputValueFormatter _stringFormatter;

        public CompanyDeleteMutation(
            global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteResult> operationExecutor,
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            // A missing executor fails here, when the object is built, instead of on the first
            // send.
            _operationExecutor = operationExecutor
                ?? throw new global::System.ArgumentNullException(nameof(operationExecutor));
            // The "String" key asks the resolver for the formatter of the GraphQL String scalar,
            // which matches the string company id.
            _stringFormatter = serializerResolver.GetInputValueFormatter("String");
        }

        /// <summary>
        /// Tells StrawberryShake which result interface requests from this factory produce.
        /// </summary>
        global::System.Type
            global::StrawberryShake.IOperationRequestFactory.ResultType { get; } =
                typeof(global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteResult);

        /// <summary>
        /// Because the method is async, a null companyId is not thrown to the caller directly; the
        /// ArgumentNullException from FormatCompanyId comes back as a faulted task.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteResult>> ExecuteAsync(
            string companyId,
            global::System.Threading.CancellationToken cancellationToken = default)
        {
            var request = CreateRequest(
                companyId);

            return await _operationExecutor
                .ExecuteAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the same request as ExecuteAsync but hands back an observable. A null strategy
        /// leaves the choice of execution strategy to the executor. Since this method is not async,
        /// a null companyId throws at the call itself.
        /// </summary>
        public global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteResult>> Watch(
            string companyId,
            global::System.Nullable<global::StrawberryShake.ExecutionStrategy> strategy = null)
        {
            var request = CreateRequest(
                companyId);

            return _operationExecutor.Watch(request, strategy);
        }



        /// <summary>
        /// The map holds exactly one entry, and its key must equal the variable name that the
        /// mutation document declares.
        /// </summary>
        private global::StrawberryShake.OperationRequest CreateRequest(string companyId)
        {
            var variables = new global::System.Collections.Generic.Dictionary<string, object?>();
            variables.Add("companyId", FormatCompanyId(companyId));

            return CreateRequest(variables);
        }

        /// <summary>
        /// Shared by the typed path and the factory path, so both send the same operation name,
        /// document and hash-based id. Extensions are always null, and the Default strategy is
        /// used.
        /// </summary>
        private global::StrawberryShake.OperationRequest CreateRequest(global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
        {
            return new global::StrawberryShake.OperationRequest(
                id: global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.CompanyDeleteMutationDocument.Instance.Hash.Value,
                name: "CompanyDelete",
                document: global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.CompanyDeleteMutationDocument.Instance,
                variables: variables,
                extensions: null,
                strategy: global::StrawberryShake.RequestStrategy.Default);
        }

        /// <summary>
        /// Null is rejected here instead of being formatted, because the variable is a required
        /// string. Any other value, including an empty string, goes to the formatter as it is.
        /// </summary>
        private object? FormatCompanyId(string value)
        {
            if (value is null)
            {
                throw new global::System.ArgumentNullException(nameof(value));
            }

            return _stringFormatter.Format(value);
        }

        /// <summary>
        /// The variables pass through as given, with no formatting, so the caller must supply
        /// values that are already in wire form.
        /// </summary>
        global::StrawberryShake.OperationRequest global::StrawberryShake.IOperationRequestFactory.Create(
            global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
            => CreateRequest(variables);
    }
}
