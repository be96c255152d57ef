/*
 * Turns the parsed data of an UpdateCompanyName response into an UpdateCompanyNameResult by
 * passing on its CompanyLocalNameUpdate value. The entity store only provides a snapshot when the
 * caller gives none.
 */
using System;
using StrawberryShake;
using StrawberryShake.Serialization;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class UpdateCompanyNameResultFactory
        : global::StrawberryShake.IOperationResultDataFactory<global::CalvaTra.Core.Modules.Configuration.Galaxy.State.UpdateCompanyNameResult>
    {
        private readonly global::StrawberryShake.IEntityStore _entityStore;
        public UpdateCompanyNameResultFactory(
            global::StrawberryShake.IEntityStore entityStore)
        {
            _entityStore = entityStore ?? throw new global::System.ArgumentNullException(nameof(entityStore));
        }
        /// <summary>
        /// Reports the IUpdateCompanyNameResult interface type, even though Create returns the
        /// concrete UpdateCompanyNameResult.
        /// </summary>
        global::System.Type global::StrawberryShake.IOperationResultDataFactory.ResultType { get; } = typeof(global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult);

        public UpdateCompanyNameResult Create(
           global::StrawberryShake.IOperationResultDataInfo dataInfo,
           global::StrawberryShake.IEntityStoreSnapshot? snapshot = null)
        {
            // When null is passed or the parameter is omitted, the store's current snapshot is
            // used.
            if (snapshot is null)
            {
                snapshot = _entityStore.CurrentSnapshot;
            }

            // Only an UpdateCompanyNameResultInfo is accepted; any other info, null included,
            // reaches the ArgumentException.
            if (dataInfo is CalvaTra.Core.Modules.Configuration.Galaxy.State.UpdateCompanyNameResultInfo resultData)
            {
                return new CalvaTra.Core.Modules.Configuration.Galaxy.State.UpdateCompanyNameResult(
                    resultData.CompanyLocalNameUpdate);
            }

            throw new global::System.ArgumentException("UpdateCompanyNameResultInfo expected.");
        }

        /// <summary>
        /// Lets the non-generic interface call reach the typed Create with the same arguments.
        /// </summary>
        object global::StrawberryShake.IOperationResultDataFactory.Create(
            global::StrawberryShake.IOperationResultDataInfo dataInfo,
            global::StrawberryShake.IEntityStoreSnapshot? snapshot)
            => Create(dataInfo, snapshot);
    }
}
