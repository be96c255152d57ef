/*
 * Groups the three StrawberryShake operations for the version 16 server behind one IV16Client
 * object. These are the company-delete mutation, the legacy-server status query and the
 * legacy-server delete mutation. Each operation is injected once through the constructor, checked
 * for null, and handed out as it is through a read-only property.
 */
#nullable enable

using System;
using StrawberryShake;
using StrawberryShake.Transport.Http;
using StrawberryShake.Transport.WebSockets;
using StrawberryShake.Serialization;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class V16Client
        : IV16Client
    {
        /// <summary>
        /// The three fields are set only in the constructor and never reassigned, so each property
        /// returns the same object on every access.
        /// </summary>
        private readonly global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteMutation _companyDelete;
        private readonly global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatusQuery _legacyServerStatus;
        private readonly global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteMutation _legacyServerDelete;

        public V16Client(
            global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteMutation companyDelete,
            global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatusQuery legacyServerStatus,
            global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteMutation legacyServerDelete)
        {
            // Each operation is null-checked one at a time, so the exception names the first
            // missing parameter.
            _companyDelete = companyDelete
                ?? throw new global::System.ArgumentNullException(nameof(companyDelete));
            _legacyServerStatus = legacyServerStatus
                ?? throw new global::System.ArgumentNullException(nameof(legacyServerStatus));
            _legacyServerDelete = legacyServerDelete
                ?? throw new global::System.ArgumentNullException(nameof(legacyServerDelete));
        }

        /// <summary>
        /// The static client name; StrawberryShake uses it to tell this client apart from others.
        /// </summary>
        public static string ClientName { get; } = "V16Client";

        public global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ICompanyDeleteMutation CompanyDelete => _companyDelete;

        public global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerStatusQuery LegacyServerStatus => _legacyServerStatus;

        public global::CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client.ILegacyServerDeleteMutation LegacyServerDelete => _legacyServerDelete;
    }
}
