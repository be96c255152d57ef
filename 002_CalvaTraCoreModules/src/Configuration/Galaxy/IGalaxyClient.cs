using System;
using CalvaTra.Core.Modules.Configuration.Galaxy;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    /// <summary>
    /// The operations of the Galaxy licence server: the machine keys, the key request stream and the
    /// local company names.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IGalaxyClient
    {
        global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysMutation GetKeys { get; }

        global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestSubscription KeyRequest { get; }

        global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameMutation UpdateCompanyName { get; }
    }
}
