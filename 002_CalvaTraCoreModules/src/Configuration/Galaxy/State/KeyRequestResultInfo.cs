/*
 * Holds the parsed data of one KeyRequest event, the ids of related entities and a version number.
 * WithVersion returns a copy carrying a new version.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using StrawberryShake;
using CalvaTra.Core.Modules.Configuration.Galaxy;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class KeyRequestResultInfo
        : global::StrawberryShake.IOperationResultDataInfo
    {
        private readonly global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> _entityIds;
        private readonly ulong _version;
        public KeyRequestResultInfo(
            global::CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyReadyEventData keyRequest,
            global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> entityIds,
            ulong version)
        {
            // keyRequest is stored without a null check; only entityIds throws
            // ArgumentNullException when null.
            KeyRequest = keyRequest;
            _entityIds = entityIds ?? throw new global::System.ArgumentNullException(nameof(entityIds));
            _version = version;
        }

        public global::CalvaTra.Core.Modules.Configuration.Galaxy.State.KeyReadyEventData KeyRequest { get; }
        public global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> EntityIds => _entityIds;

        public ulong Version => _version;

        public global::StrawberryShake.IOperationResultDataInfo WithVersion(ulong version)
        {
            // The copy shares the same event data and entity id collection, so only the version
            // changes and this instance stays as it was.
            return new KeyRequestResultInfo(
                KeyRequest, _entityIds, version);
        }
    }
}
