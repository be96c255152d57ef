/*
 * Turns each JSON message of the key-request subscription into an operation result whose
 * KeyRequest is a KeyReadyEventData with isReady and secret. Build takes the same path as for
 * one-shot responses: a socket exception, a parsed body, or a parse failure caught and turned into
 * a single error. BuildData reads the keyRequest object, checks its __typename and requires both
 * fields. GalaxyConnectionService logs the errors of each result and acts only when data is
 * present.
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
    /// Builds one KeyRequest result from each message of the subscription; errors of the message or
    /// of the socket become the result's errors.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class KeyRequestBuilder
        : global::StrawberryShake.IOperationResultBuilder<global::System.Text.Json.JsonDocument, global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>
    {
        private readonly global::StrawberryShake.IEntityStore _entityStore;
        private readonly global::StrawberryShake.IEntityIdSerializer _idSerializer;
        private readonly global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult> _resultDataFactory;
        /// <summary>
        /// Both parsers are resolved by GraphQL type name in the constructor and must exist, or
        /// construction throws ArgumentException.
        /// </summary>
        private readonly global::StrawberryShake.Serialization.ILeafValueParser<bool, bool> _booleanParser;
        private readonly global::StrawberryShake.Serialization.ILeafValueParser<string, string> _stringParser;
        public KeyRequestBuilder(
            global::StrawberryShake.IEntityStore entityStore,
            global::StrawberryShake.IEntityIdSerializer idSerializer,
            global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult> resultDataFactory,
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            _entityStore = entityStore ?? throw new global::System.ArgumentNullException(nameof(entityStore));
            _idSerializer = idSerializer ?? throw new global::System.ArgumentNullException(nameof(idSerializer));
            _resultDataFactory = resultDataFactory ?? throw new global::System.ArgumentNullException(nameof(resultDataFactory));
            _booleanParser = serializerResolver.GetLeafValueParser<bool, bool>("Boolean") ?? throw new global::System.ArgumentException("No serializer for type `Boolean` found.");
            _stringParser = serializerResolver.GetLeafValueParser<string, string>("String") ?? throw new global::System.ArgumentException("No serializer for type `String` found.");
        }

        public global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult> Build(global::StrawberryShake.Response<global::System.Text.Json.JsonDocument> response)
        {
            (global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult, KeyRequestResultInfo)? data = null;
            global::System.Collections.Generic.IReadOnlyList<global::StrawberryShake.IClientError>? errors = null;
            // A socket-level exception skips the body and yields a result with no data and one
            // error carrying that exception.
            if (response.Exception is null)
            {
                try
                {
                    if (response.Body != null)
                    {
                        // A data field that is missing, null or not an object leaves data null.
                        // The message then reaches OnKeyRequest with no KeyRequest and is dropped.
                        if (response.Body.RootElement.TryGetProperty("data", out global::System.Text.Json.JsonElement dataElement) && dataElement.ValueKind == global::System.Text.Json.JsonValueKind.Object)
                        {
                            data = BuildData(dataElement);
                        }

                        if (response.Body.RootElement.TryGetProperty("errors", out global::System.Text.Json.JsonElement errorsElement))
                        {
                            errors = global::StrawberryShake.Json.JsonErrorParser.ParseErrors(errorsElement);
                        }
                    }
                }
                catch (global::System.Exception ex)
                {
                    // BuildData can throw here, for example on an unknown __typename or a missing
                    // secret. The result then has no data, and this is its only error.
                    errors = new global::StrawberryShake.IClientError[] { new global::StrawberryShake.ClientError(ex.Message, exception: ex) };
                }
            }
            else
            {
                errors = new global::StrawberryShake.IClientError[] { new global::StrawberryShake.ClientError(response.Exception.Message, exception: response.Exception) };
            }

            return new global::StrawberryShake.OperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>(data?.Item1, data?.Item2, _resultDataFactory, errors);
        }

        private (global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult, KeyRequestResultInfo) BuildData(global::System.Text.Json.JsonElement obj)
        {
            // No entities are tracked, so the set stays empty; the snapshot version records which
            // store state the result was built against.
            var entityIds = new global::System.Collections.Generic.HashSet<global::StrawberryShake.EntityId>();
            global::StrawberryShake.IEntityStoreSnapshot snapshot = _entityStore.CurrentSnapshot;
            var resultInfo = new KeyRequestResultInfo(
                DeserializeNonNullableIKeyRequest_KeyRequest(global::StrawberryShake.Json.JsonElementExtensions.GetPropertyOrNull(obj, "keyRequest")),
                entityIds,
                snapshot.Version);
            return (_resultDataFactory.Create(resultInfo), resultInfo);
        }

        private global::CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyReadyEventData DeserializeNonNullableIKeyRequest_KeyRequest(global::System.Text.Json.JsonElement? obj)
        {
            // A missing keyRequest field throws, and Build records that as an error.
            if (!obj.HasValue)
            {
                throw new global::System.ArgumentNullException();
            }

            // GetProperty throws when the object has no __typename, and that also becomes an error
            // in Build.
            var typename = obj.Value.GetProperty("__typename").GetString();
            // The match is ordinal and case-sensitive, and a null typename yields false and falls
            // through to NotSupportedException.
            if (typename?.Equals("KeyReadyEvent", global::System.StringComparison.Ordinal) ?? false)
            {
                return new global::CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyReadyEventData(
                    typename,
                    isReady: DeserializeNonNullableBoolean(global::StrawberryShake.Json.JsonElementExtensions.GetPropertyOrNull(obj, "isReady")),
                    secret: DeserializeNonNullableString(global::StrawberryShake.Json.JsonElementExtensions.GetPropertyOrNull(obj, "secret")));
            }

            // Any typename other than KeyReadyEvent is rejected rather than skipped, so the whole
            // message becomes an error.
            throw new global::System.NotSupportedException();
        }

        private bool DeserializeNonNullableBoolean(global::System.Text.Json.JsonElement? obj)
        {
            // isReady must be present; without it the message fails instead of defaulting to
            // false.
            if (!obj.HasValue)
            {
                throw new global::System.ArgumentNullException();
            }

            // GetBoolean throws unless the JSON value is true or false, so a string "true" is not
            // accepted.
            return _booleanParser.Parse(obj.Value.GetBoolean()!);
        }

        private string DeserializeNonNullableString(global::System.Text.Json.JsonElement? obj)
        {
            if (!obj.HasValue)
            {
                throw new global::System.ArgumentNullException();
            }

            // GetString throws for a non-string value, and the secret is returned as parsed, with
            // no further check on its content.
            return _stringParser.Parse(obj.Value.GetString()!);
        }
    }
}
