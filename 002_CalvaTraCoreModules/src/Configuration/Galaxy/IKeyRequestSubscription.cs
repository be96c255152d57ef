/*
 * Declares the key-request subscription that GalaxyConnectionService watches: the server info is
 * passed once to Watch, and each message the licence server pushes comes back as an operation
 * result whose data holds a KeyRequest object.
 */
using System;
using System.Collections.Generic;
using StrawberryShake;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    /// <summary>
    /// Announces this server to the licence server and streams its key-request events.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IKeyRequestSubscription
        : global::StrawberryShake.IOperationRequestFactory
    {
        /// <summary>
        /// GalaxyConnectionService subscribes with its own observer and keeps the returned
        /// subscription so that Disconnect can dispose it.
        /// </summary>
        global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult>> Watch(
            global::CalvaTra.Core.Modules.Configuration.Galaxy.ServerInfoInput serverInfo,
            global::StrawberryShake.ExecutionStrategy? strategy = null);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IKeyRequestResult
    {
        global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IKeyRequest_KeyRequest KeyRequest { get; }
    }
}
