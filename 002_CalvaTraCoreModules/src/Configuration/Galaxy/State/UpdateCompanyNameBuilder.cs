/*
 * Turns a JSON response for UpdateCompanyName into an operation result. Build checks the transport
 * exception first, then reads the body's data and errors properties. BuildData reads the
 * companyLocalNameUpdate field through DeserializeNonNullableBoolean and the Boolean parser. It
 * wraps that value in an UpdateCompanyNameResultInfo stamped with the entity store's current
 * snapshot version, and the result data factory creates the result from that info. The result, the
 * info, the factory and any errors all go into the returned OperationResult.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using StrawberryShake;
using StrawberryShake.Json;
using StrawberryShake.Serialization;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    /// <summary>
    /// Builds the UpdateCompanyName result from the JSON response; errors of the response or of the
    /// transport become the result's errors.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class UpdateCompanyNameBuilder
        : global::StrawberryShake.IOperationResultBuilder<global::System.Text.Json.JsonDocument, global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>
    {
        private readonly global::StrawberryShake.IEntityStore _entityStore;
        private readonly global::StrawberryShake.IEntityIdSerializer _idSerializer;
        private readonly global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult> _resultDataFactory;
        private readonly global::StrawberryShake.Serialization.ILeafValueParser<bool, bool> _booleanParser;
        public UpdateCompanyNameBuilder(
            global::StrawberryShake.IEntityStore entityStore,
            global::StrawberryShake.IEntityIdSerializer idSerializer,
            global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult> resultDataFactory,
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            _entityStore = entityStore ?? throw new global::System.ArgumentNullException(nameof(entityStore));
            _idSerializer = idSerializer ?? throw new global::System.ArgumentNullException(nameof(idSerializer));
            _resultDataFactory = resultDataFactory ?? throw new global::System.ArgumentNullException(nameof(resultDataFactory));
            // The parser is looked up by the scalar name Boolean; a resolver without one makes
            // construction fail with ArgumentException rather than failing later, at parse time.
            _booleanParser = serializerResolver.GetLeafValueParser<bool, bool>("Boolean") ?? throw new global::System.ArgumentException("No serializer for type `Boolean` found.");
        }

        public global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult> Build(global::StrawberryShake.Response<global::System.Text.Json.JsonDocument> response)
        {
            (global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult, UpdateCompanyNameResultInfo)? data = null;
            global::System.Collections.Generic.IReadOnlyList<global::StrawberryShake.IClientError>? errors = null;
            // A transport exception skips the body entirely and becomes the only error of the
            // result, with null data.
            if (response.Exception is null)
            {
                try
                {
                    if (response.Body != null)
                    {
                        // Data is built only when data is a JSON object, so a null or absent data
                        // property leaves the result without data while errors are still read.
                        if (response.Body.RootElement.TryGetProperty("data", out global::System.Text.Json.JsonElement dataElement) && dataElement.ValueKind == global::System.Text.Json.JsonValueKind.Object)
                        {
                            data = BuildData(dataElement);
                        }

                        // Data and errors can both be set, since a GraphQL response may carry
                        // partial data alongside errors.
                        if (response.Body.RootElement.TryGetProperty("errors", out global::System.Text.Json.JsonElement errorsElement))
                        {
                            errors = global::StrawberryShake.Json.JsonErrorParser.ParseErrors(errorsElement);
                        }
                    }
                }
                catch (global::System.Exception ex)
                {
                    // Any exception while reading, such as a missing companyLocalNameUpdate,
                    // becomes a single error. Because data is built before errors are parsed, a
                    // throw in BuildData leaves data null and the response's own errors unread.
                    errors = new global::StrawberryShake.IClientError[] { new global::StrawberryShake.ClientError(ex.Message, exception: ex) };
                }
            }
            else
            {
                errors = new global::StrawberryShake.IClientError[] { new global::StrawberryShake.ClientError(response.Exception.Message, exception: response.Exception) };
            }

            return new global::StrawberryShake.OperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>(data?.Item1, data?.Item2, _resultDataFactory, errors);
        }

        private (global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult, UpdateCompanyNameResultInfo) BuildData(global::System.Text.Json.JsonElement obj)
        {
            // The result holds no entities, so this set stays empty; the snapshot version records
            // which store state the result was built against.
            var entityIds = new global::System.Collections.Generic.HashSet<global::StrawberryShake.EntityId>();
            global::StrawberryShake.IEntityStoreSnapshot snapshot = _entityStore.CurrentSnapshot;
            var resultInfo = new UpdateCompanyNameResultInfo(
                DeserializeNonNullableBoolean(global::StrawberryShake.Json.JsonElementExtensions.GetPropertyOrNull(obj, "companyLocalNameUpdate")),
                entityIds,
                snapshot.Version);
            return (_resultDataFactory.Create(resultInfo), resultInfo);
        }

        private bool DeserializeNonNullableBoolean(global::System.Text.Json.JsonElement? obj)
        {
            if (!obj.HasValue)
            {
                throw new global::System.ArgumentNullException();
            }

            // GetBoolean accepts only JSON true or false and throws InvalidOperationException
            // otherwise, which Build turns into an error.
            return _booleanParser.Parse(obj.Value.GetBoolean()!);
        }
    }
}
