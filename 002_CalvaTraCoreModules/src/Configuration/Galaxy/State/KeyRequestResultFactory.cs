/*
 * Turns the parsed data of a KeyRequest event into a KeyRequestResult. Create accepts only a
 * KeyRequestResultInfo and fills in the store's current snapshot when none is given. It then
 * passes the info's KeyReadyEventData to the mapper, which checks the type name and the required
 * fields and builds a KeyRequest_KeyRequest_KeyReadyEvent.
 */
using System;
using System.Collections.Generic;
using StrawberryShake;
using StrawberryShake.Serialization;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class KeyRequestResultFactory
        : global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyRequestResult>
    {
        private readonly global::StrawberryShake.IEntityStore _entityStore;
        public KeyRequestResultFactory(
            global::StrawberryShake.IEntityStore entityStore)
        {
            _entityStore = entityStore ?? throw new global::System.ArgumentNullException(nameof(entityStore));
        }
        global::System.Type global::StrawberryShake.IOperationResultDataFactory.ResultType { get; } = typeof(global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult);

        public KeyRequestResult Create(
           global::StrawberryShake.IOperationResultDataInfo dataInfo,
           global::StrawberryShake.IEntityStoreSnapshot? snapshot = null)
        {
            if (snapshot is null)
            {
                snapshot = _entityStore.CurrentSnapshot;
            }

            // Any other data info, or null, skips this branch and ends in the ArgumentException
            // below.
            if (dataInfo is CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyRequestResultInfo resultData)
            {
                return new CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyRequestResult(
                    MapNonNullableIKeyRequest_KeyRequest(resultData.KeyRequest, snapshot!));
            }

            throw new global::System.ArgumentException("KeyRequestResultInfo expected.");
        }

        /// <summary>
        /// data must not be null, since its __typename is read at once.
        /// </summary>
        private global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IKeyRequest_KeyRequest MapNonNullableIKeyRequest_KeyRequest(
            global::CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyReadyEventData data,
            global::StrawberryShake.IEntityStoreSnapshot snapshot)
        {
            global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IKeyRequest_KeyRequest entityResult = null!;

            // The comparison is ordinal, so the name must match exactly, including case;
            // "keyReadyEvent" would reach the NotSupportedException.
            if (data.__typename.Equals("KeyReadyEvent", global::System.StringComparison.Ordinal))
            {
                bool? IsReady_local = data.IsReady;
                if (IsReady_local == null)
                {
                    // IsReady and Secret are both required. A missing value throws
                    // ArgumentNullException with no parameter name, instead of producing a partial
                    // result.
                    throw new global::System.ArgumentNullException();
                }
                string Secret_local = data.Secret;
                if (Secret_local == null)
                {
                    throw new global::System.ArgumentNullException();
                }
                // GetValueOrDefault cannot fall back to false here, because the null case has
                // already thrown.
                entityResult = new CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyRequest_KeyRequest_KeyReadyEvent(
                    IsReady_local.GetValueOrDefault(), Secret_local);
            }
            else
            {
                throw new global::System.NotSupportedException();
            }

            return entityResult;
        }

        /// <summary>
        /// Interface entry point that forwards to the typed Create.
        /// </summary>
        object global::StrawberryShake.IOperationResultDataFactory.Create(
            global::StrawberryShake.IOperationResultDataInfo dataInfo,
            global::StrawberryShake.IEntityStoreSnapshot? snapshot)
            => Create(dataInfo, snapshot);
    }
}
