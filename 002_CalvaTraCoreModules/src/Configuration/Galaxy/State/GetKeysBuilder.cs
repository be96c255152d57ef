/*
 * Converts a JSON response of the GetKeys operation into an operation result holding the list
 * under machineKeysGenerate. Build separates three cases: a transport exception, a body that
 * parses, and a parse that throws. BuildData and the Deserialize helpers read the data object, and
 * Build catches any exception they raise. No entities are tracked, so each result records an empty
 * entity id set with the entity store's current snapshot version.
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
    /// Builds the GetKeys result from the JSON response; errors of the response or of the
    /// transport become the result's errors.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GetKeysBuilder
        : global::StrawberryShake.IOperationResultBuilder<global::System.Text.Json.JsonDocument, global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>
    {
        private readonly global::StrawberryShake.IEntityStore _entityStore;
        private readonly global::StrawberryShake.IEntityIdSerializer _idSerializer;
        private readonly global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult> _resultDataFactory;
        /// <summary>
        /// Resolved once in the constructor; a missing String parser makes construction fail before
        /// any parsing happens.
        /// </summary>
        private readonly global::StrawberryShake.Serialization.ILeafValueParser<string, string> _stringParser;
        public GetKeysBuilder(
            global::StrawberryShake.IEntityStore entityStore,
            global::StrawberryShake.IEntityIdSerializer idSerializer,
            global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult> resultDataFactory,
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            _entityStore = entityStore ?? throw new global::System.ArgumentNullException(nameof(entityStore));
            _idSerializer = idSerializer ?? throw new global::System.ArgumentNullException(nameof(idSerializer));
            _resultDataFactory = resultDataFactory ?? throw new global::System.ArgumentNullException(nameof(resultDataFactory));
            _stringParser = serializerResolver.GetLeafValueParser<string, string>("String") ?? throw new global::System.ArgumentException("No serializer for type `String` found.");
        }

        public global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult> Build(global::StrawberryShake.Response<global::System.Text.Json.JsonDocument> response)
        {
            (global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult, GetKeysResultInfo)? data = null;
            global::System.Collections.Generic.IReadOnlyList<global::StrawberryShake.IClientError>? errors = null;
            // With a transport exception the body is not read at all, and the result has no data
            // and one error built from that exception.
            if (response.Exception is null)
            {
                try
                {
                    if (response.Body != null)
                    {
                        // A data field that is missing, JSON null or not an object leaves data
                        // null, while errors can still be read below.
                        if (response.Body.RootElement.TryGetProperty("data", out global::System.Text.Json.JsonElement dataElement) && dataElement.ValueKind == global::System.Text.Json.JsonValueKind.Object)
                        {
                            data = BuildData(dataElement);
                        }

                        // Errors are read after data. If parsing them throws, data already built
                        // is kept and the catch replaces the server errors with one error.
                        if (response.Body.RootElement.TryGetProperty("errors", out global::System.Text.Json.JsonElement errorsElement))
                        {
                            errors = global::StrawberryShake.Json.JsonErrorParser.ParseErrors(errorsElement);
                        }
                    }
                }
                catch (global::System.Exception ex)
                {
                    // Any failure in BuildData, such as a missing or non-array
                    // machineKeysGenerate, lands here. The response then becomes a result with no
                    // data and a single error.
                    errors = new global::StrawberryShake.IClientError[] { new global::StrawberryShake.ClientError(ex.Message, exception: ex) };
                }
            }
            else
            {
                errors = new global::StrawberryShake.IClientError[] { new global::StrawberryShake.ClientError(response.Exception.Message, exception: response.Exception) };
            }

            // Data and its result info are passed together, and both are null when no data was
            // built.
            return new global::StrawberryShake.OperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>(data?.Item1, data?.Item2, _resultDataFactory, errors);
        }

        private (global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult, GetKeysResultInfo) BuildData(global::System.Text.Json.JsonElement obj)
        {
            // Stays empty, since this operation reads no entity.
            var entityIds = new global::System.Collections.Generic.HashSet<global::StrawberryShake.EntityId>();
            global::StrawberryShake.IEntityStoreSnapshot snapshot = _entityStore.CurrentSnapshot;
            var resultInfo = new GetKeysResultInfo(
                DeserializeStringNonNullableArray(global::StrawberryShake.Json.JsonElementExtensions.GetPropertyOrNull(obj, "machineKeysGenerate")),
                entityIds,
                snapshot.Version);
            return (_resultDataFactory.Create(resultInfo), resultInfo);
        }

        private global::System.Collections.Generic.IReadOnlyList<string?> DeserializeStringNonNullableArray(global::System.Text.Json.JsonElement? obj)
        {
            if (!obj.HasValue)
            {
                // A missing list throws, and Build records that as an error instead of returning
                // an empty list.
                throw new global::System.ArgumentNullException();
            }

            var strings = new global::System.Collections.Generic.List<string?>();
            // EnumerateArray throws when the element is not an array. For example, ["a", null,
            // "b"] yields three entries with null in the middle.
            foreach (global::System.Text.Json.JsonElement child in obj.Value.EnumerateArray())
            {
                strings.Add(DeserializeString(child));
            }

            return strings;
        }

        private string? DeserializeString(global::System.Text.Json.JsonElement? obj)
        {
            // A JSON null element becomes a null string instead of an error.
            if (!obj.HasValue || obj.Value.ValueKind == global::System.Text.Json.JsonValueKind.Null)
            {
                return null;
            }

            // GetString throws on a number or any other non-string value, and Build catches it.
            return _stringParser.Parse(obj.Value.GetString()!);
        }
    }
}
