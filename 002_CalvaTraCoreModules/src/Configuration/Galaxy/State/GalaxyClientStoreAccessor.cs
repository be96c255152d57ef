using System;
using System.Collections.Generic;
using StrawberryShake;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    /// <summary>
    /// Supplies the Galaxy client's stores, entity id serializer, and request and result-data
    /// factories to the StrawberryShake StoreAccessor base class. All behaviour lives in the base,
    /// and this class adds no members.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GalaxyClientStoreAccessor
        : global::StrawberryShake.StoreAccessor
    {
        /// <summary>
        /// Each argument is passed on unchanged, in the order the base constructor takes them.
        /// </summary>
        public GalaxyClientStoreAccessor(
            global::StrawberryShake.IOperationStore operationStore,
            global::StrawberryShake.IEntityStore entityStore,
            global::StrawberryShake.IEntityIdSerializer entityIdSerializer,
            global::System.Collections.Generic.IEnumerable<global::StrawberryShake.IOperationRequestFactory> requestFactories,
            global::System.Collections.Generic.IEnumerable<global::StrawberryShake.IOperationResultDataFactory> resultDataFactories)
            : base(operationStore, entityStore, entityIdSerializer, requestFactories, resultDataFactories)
        {
        }
    }
}
