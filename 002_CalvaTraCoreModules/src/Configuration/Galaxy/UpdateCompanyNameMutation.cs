/*
 * Defines a mutation that sends a list of CompanyLocalNameInput values. The document class holds
 * the operation text as UTF-8 bytes, its hash and the Mutation kind in one shared instance. The
 * operation class formats the whole list into a single "input" variable and wraps it with that
 * instance in an OperationRequest. It gives the request to the executor, once through ExecuteAsync
 * or as an observable through Watch, with results typed as IUpdateCompanyNameResult.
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
    public class UpdateCompanyNameMutationDocument
        : global::StrawberryShake.IDocument
    {
        /// <summary>
        /// Its Value becomes the id of every UpdateCompanyName request.
        /// </summary>
        public global::StrawberryShake.DocumentHash Hash { get; } = new global::StrawberryShake.DocumentHash("md5Hash", "057edb47d5b22694be84242000ac928d");
        /// <summary>
        /// Private, so the static Instance is the only object of this type.
        /// </summary>
        private UpdateCompanyNameMutationDocument()
        {
        }

        public global::StrawberryShake.OperationKind Kind => global::StrawberryShake.OperationKind.Mutation;

        /// <summary>
        /// A new array is made on every read, so the stored text cannot be changed through the
        /// span; ToString decodes it as UTF-8.
        /// </summary>
        public global::System.ReadOnlySpan<byte> Body => new byte[]
        {
            109,117,116,97,116,105,111,110,32,85,112,100,97,116,101,67,111,109,112,
            97,110,121,78,97,109,101,40,36,105,110,112,117,116,58,32,91,67,111,109,
            112,97,110,121,76,111,99,97,108,78,97,109,101,73,110,112,117,116,33,93,
            33,41,32,123,32,99,111,109,112,97,110,121,76,111,99,97,108,78,97,109,
            101,85,112,100,97,116,101,40,105,110,112,117,116,58,32,36,105,110,112,
            117,116,41,32,125
        };

        public override string ToString()
        {
            return global::System.Text.Encoding.UTF8.GetString(Body);
        }

        public static UpdateCompanyNameMutationDocument Instance { get; } = new UpdateCompanyNameMutationDocument();
    }
}
namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class UpdateCompanyNameMutation
        : global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameMutation
        , global::StrawberryShake.IOperationRequestFactory
    {
        private readonly global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult> _operationExecutor;
        private readonly global::StrawberryShake.Serialization.IInputValueFormatter _companyLocalNameInputFormatter;
        global::System.Type global::StrawberryShake.IOperationRequestFactory.ResultType { get; } = typeof(global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult);
        public UpdateCompanyNameMutation(
            global::StrawberryShake.IOperationExecutor<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult> operationExecutor,
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            _operationExecutor = operationExecutor ?? throw new global::System.ArgumentNullException(nameof(operationExecutor));
            // List elements are formatted one by one with this formatter. It is looked up by the
            // name CompanyLocalNameInput, the TypeName that
            // CompanyLocalNameInputInputValueFormatter reports.
            _companyLocalNameInputFormatter = serializerResolver.GetInputValueFormatter("CompanyLocalNameInput");
        }
        public async global::System.Threading.Tasks.Task<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>> ExecuteAsync(
            global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInput> input,
            global::System.Threading.CancellationToken cancellationToken = default)
        {
            global::StrawberryShake.OperationRequest request = CreateRequest(input);
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context.
            return await _operationExecutor.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        }
        public global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>> Watch(
            global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInput> input,
            global::StrawberryShake.ExecutionStrategy? strategy = null)
        {
            global::StrawberryShake.OperationRequest request = CreateRequest(input);
            // The executor's observable is returned unchanged, and a null strategy is passed
            // through.
            return _operationExecutor.Watch(request, strategy);
        }
        private global::StrawberryShake.OperationRequest CreateRequest(global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInput> input)
        {
            var variables = new global::System.Collections.Generic.Dictionary<string, object?>();
            // Formatting happens before the request is built, so an invalid list throws here and
            // nothing is sent.
            variables.Add("input", FormatInput(input));
            return CreateRequest(variables);
        }
        private global::StrawberryShake.OperationRequest CreateRequest(
            global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
        {
            // The id comes from the document hash and the name is fixed to "UpdateCompanyName"; no
            // files are attached.
            return new global::StrawberryShake.OperationRequest(
                id: global::CalvaTra.Core.Modules.Configuration.Galaxy.UpdateCompanyNameMutationDocument.Instance.Hash.Value,
                name: "UpdateCompanyName",
                document: global::CalvaTra.Core.Modules.Configuration.Galaxy.UpdateCompanyNameMutationDocument.Instance,
                variables: variables,
                files: null,
                strategy: global::StrawberryShake.RequestStrategy.Default);
        }
        /// <summary>
        /// The elements are copied into a new list in the same order, and the caller's list is only
        /// read. An empty list yields an empty list.
        /// </summary>
        private object FormatInput(global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInput> value)
        {
            if (value is null)
            {
                throw new global::System.ArgumentNullException(nameof(value));
            }

            var list = new global::System.Collections.Generic.List<object?>();
            foreach (global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInput __value_elm in value)
            {
                // A single null element throws ArgumentNullException for the whole call, reported
                // under the name "value_elm", so no partial list is sent.
                if (__value_elm is null)
                {
                    throw new global::System.ArgumentNullException("value_elm");
                }

                // For two inputs the result holds two entries in the same order, each being what
                // the formatter returns for that element. With
                // CompanyLocalNameInputInputValueFormatter, each entry is a list of key/value
                // pairs holding only the properties that were set, so an input with only LocalName
                // assigned yields just a "localName" pair.
                list.Add(_companyLocalNameInputFormatter.Format(__value_elm));
            }

            return list;
        }
        /// <summary>
        /// Builds a request from variables that are already formatted, skipping FormatInput and its
        /// null checks.
        /// </summary>
        global::StrawberryShake.OperationRequest global::StrawberryShake.IOperationRequestFactory.Create(global::System.Collections.Generic.IReadOnlyDictionary<string, object?> variables)
        {
            return CreateRequest(variables);
        }
    }
}
