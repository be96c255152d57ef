/*
 * Groups this client's three operations, two mutations and a subscription, behind one object. The
 * constructor receives each ready-made operation and refuses a null one, and the properties hand
 * back those same instances for the caller to execute or watch. No state besides the three
 * references is kept.
 */
using System;
using CalvaTra.Core.Modules.Configuration.Galaxy;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GalaxyClient : global::CalvaTra.Core.Modules.Configuration.Galaxy.IGalaxyClient
    {
        private readonly global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysMutation _getKeys;
        private readonly global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestSubscription _keyRequest;
        private readonly global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameMutation _updateCompanyName;

        public GalaxyClient(
            global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysMutation getKeys,
            global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestSubscription keyRequest,
            global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameMutation updateCompanyName)
        {
            // Each argument is checked on its own, so a null one throws ArgumentNullException
            // naming that argument, and no client is built.
            _getKeys = getKeys ?? throw new global::System.ArgumentNullException(nameof(getKeys));
            _keyRequest = keyRequest ?? throw new global::System.ArgumentNullException(nameof(keyRequest));
            _updateCompanyName = updateCompanyName ?? throw new global::System.ArgumentNullException(nameof(updateCompanyName));
        }

        /// <summary>
        /// Static and fixed, so the value is the same for every instance and can be read without
        /// one.
        /// </summary>
        public static string ClientName { get; } = "GalaxyClient";

        public global::CalvaTra.Core.Modules.Configuration.Galaxy.IGetKeysMutation GetKeys => _getKeys;

        public global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestSubscription KeyRequest => _keyRequest;

        public global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameMutation UpdateCompanyName => _updateCompanyName;
    }
}
