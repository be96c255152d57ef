/*
 * Turns the parsed data of a GetKeys response into a GetKeysResult by passing on its
 * MachineKeysGenerate list. The entity store is used only to supply a snapshot when the caller
 * passes none.
 */
using System;
using StrawberryShake;
using StrawberryShake.Serialization;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GetKeysResultFactory
        : global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.State.GetKeysResult>
    {
        private readonly global::StrawberryShake.IEntityStore _entityStore;
        public GetKeysResultFactory(
            global::StrawberryShake.IEntityStore entityStore)
        {
            _entityStore = entityStore ?? throw new global::System.ArgumentNullException(nameof(entityStore));
        }
        /// <summary>
        /// Reports the IGetKeysResult interface type, although Create returns the concrete
        /// GetKeysResult.
        /// </summary>
        global::System.Type global::StrawberryShake.IOperationResultDataFactory.ResultType { get; } = typeof(global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult);

        public GetKeysResult Create(
           global::StrawberryShake.IOperationResultDataInfo dataInfo,
           global::StrawberryShake.IEntityStoreSnapshot? snapshot = null)
        {
            if (snapshot is null)
            {
                snapshot = _entityStore.CurrentSnapshot;
            }

            // Only a GetKeysResultInfo is accepted; any other data info, including null, fails the
            // pattern match and reaches the ArgumentException.
            if (dataInfo is CalvaTra.Core.Modules.Configuration.Galaxy.State.GetKeysResultInfo resultData)
            {
                return new CalvaTra.Core.Modules.Configuration.Galaxy.State.GetKeysResult(
                    resultData.MachineKeysGenerate);
            }

            throw new global::System.ArgumentException("GetKeysResultInfo expected.");
        }

        /// <summary>
        /// Non-generic entry point used through the interface; it forwards to the typed Create with
        /// the same arguments.
        /// </summary>
        object global::StrawberryShake.IOperationResultDataFactory.Create(
            global::StrawberryShake.IOperationResultDataInfo dataInfo,
            global::StrawberryShake.IEntityStoreSnapshot? snapshot)
            => Create(dataInfo, snapshot);
    }
}
