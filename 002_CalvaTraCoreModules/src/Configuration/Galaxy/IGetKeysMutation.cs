using System;
using System.Collections.Generic;
using StrawberryShake;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    /// <summary>
    /// Asks the licence server for the keys of this machine and server version.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IGetKeysMutation
        : global::StrawberryShake.IOperationRequestFactory
    {
        global::System.Threading.Tasks.Task<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>> ExecuteAsync(
            string version,
            global::System.Threading.CancellationToken cancellationToken = default);

        global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysResult>> Watch(
            string version,
            global::StrawberryShake.ExecutionStrategy? strategy = null);
    }

    /// <summary>
    /// The licence keys (JWTs) the server made for this machine.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IGetKeysResult
    {
        global::System.Collections.Generic.IReadOnlyList<string?> MachineKeysGenerate { get; }
    }
}
