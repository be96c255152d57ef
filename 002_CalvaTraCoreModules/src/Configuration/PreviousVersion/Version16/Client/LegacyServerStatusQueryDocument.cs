/*
 * Holds the fixed query body and its hash for the legacy-server status operation. It is exposed as
 * the single static Instance, which LegacyServerStatusQuery uses as the document and as the source
 * of the request id. Kind reports a query, not a mutation, and ToString decodes Body as UTF-8.
 */
#nullable enable

using System;
using System.Text;
using StrawberryShake;
using StrawberryShake.Transport.Http;
using StrawberryShake.Transport.WebSockets;
using StrawberryShake.Serialization;
using StrawberryShake.Json;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StrawberryShake", "13.5.1.0")]
    public partial class LegacyServerStatusQueryDocument
        : global::StrawberryShake.IDocument
    {
        /// <summary>
        /// The private constructor keeps Instance as the only object of this document type.
        /// </summary>
        private LegacyServerStatusQueryDocument() { }

        /// <summary>
        /// Gets the document hash.
        /// </summary>
        public global::StrawberryShake.DocumentHash Hash { get; } =
            new global::StrawberryShake.DocumentHash(
                "md5Hash",
                "7e27f45e47599f6802f0cb9226a422eb");

        /// <summary>
        /// Gets the kind of GraphQL operation.
        /// </summary>
        public global::StrawberryShake.OperationKind Kind =>
            global::StrawberryShake.OperationKind.Query;

        /// <summary>
        /// Gets the body of the GraphQL operation.
        /// </summary>
        public global::System.ReadOnlySpan<byte> Body =>
            new byte[] {
                113,117,101,114,121,32,76,101,103,97,99,121,83,101,114,118,101,114,83,116,97,116,117,115,32,123,
                32,108,101,103,97,99,121,83,101,114,118,101,114,115,32,123,32,95,95,116,121,112,101,110,97,109,
                101,32,105,100,32,115,101,114,118,105,99,101,32,123,32,95,95,116,121,112,101,110,97,109,101,32,
                105,115,82,117,110,110,105,110,103,32,125,32,125,32,125
            };

        /// <summary>
        /// Turns Body into a string with UTF-8. Body is a new array on each read, so every call
        /// decodes a fresh copy.
        /// </summary>
        public override string ToString() =>
            global::System.Text.Encoding.UTF8.GetString(Body);

        /// <summary>
        /// Gets the document info which contains meta information.
        /// </summary>
        public static LegacyServerStatusQueryDocument Instance { get; } = new LegacyServerStatusQueryDocument();
    }
}
