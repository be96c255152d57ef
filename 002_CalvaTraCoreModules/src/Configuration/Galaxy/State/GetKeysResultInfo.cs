/*
 * Holds the parsed data of one GetKeys response: the MachineKeysGenerate list of strings, the ids
 * of related entities and a version number. WithVersion gives a copy with another version instead
 * of changing this one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using StrawberryShake;
using CalvaTra.Core.Modules.Configuration.Galaxy;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GetKeysResultInfo
        : global::StrawberryShake.IOperationResultDataInfo
    {
        private readonly global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> _entityIds;
        private readonly ulong _version;
        public GetKeysResultInfo(
            global::System.Collections.Generic.IReadOnlyList<string?> machineKeysGenerate,
            global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> entityIds,
            ulong version)
        {
            // Stored without a null check, unlike entityIds, which throws ArgumentNullException
            // when null.
            MachineKeysGenerate = machineKeysGenerate;
            _entityIds = entityIds ?? throw new global::System.ArgumentNullException(nameof(entityIds));
            _version = version;
        }

        public global::System.Collections.Generic.IReadOnlyList<string?> MachineKeysGenerate { get; }
        public global::System.Collections.Generic.IReadOnlyCollection<global::StrawberryShake.EntityId> EntityIds => _entityIds;

        public ulong Version => _version;

        public global::StrawberryShake.IOperationResultDataInfo WithVersion(ulong version)
        {
            // The new object shares the same list and entity id collection; only the version
            // differs, and this instance is left as it was.
            return new GetKeysResultInfo(
                MachineKeysGenerate, _entityIds, version);
        }
    }
}
