/*
 * Holds the fixed mutation body and its hash for the legacy-server delete operation. The static
 * Instance is the only object of this type. LegacyServerDeleteMutation reads Instance.Hash.Value
 * as the request id and passes Instance as the document. Kind reports a mutation, and ToString
 * turns the UTF-8 Body back into a string.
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
    public partial class LegacyServerDeleteMutationDocument
        : global::StrawberryShake.IDocument
    {
        /// <summary>
        /// The constructor is private, so code elsewhere cannot create a second copy that would sit
        /// beside Instance.
        /// </summary>
        private LegacyServerDeleteMutationDocument() { }

        /// <summary>
        /// Gets the document hash.
        /// </summary>
        public global::StrawberryShake.DocumentHash Hash { get; } =
            new global::StrawberryShake.DocumentHash(
                "md5Hash",
                "25d5e4a17e9d53a5bb468d8db4a38bfe");

        /// <summary>
        /// Gets the kind of GraphQL operation.
        /// </summary>
        public global::StrawberryShake.OperationKind Kind =>
            global::StrawberryShake.OperationKind.Mutation;

        /// <summary>
        /// Gets the body of the GraphQL operation.
        /// </summary>
        public global::System.ReadOnlySpan<byte> Body =>
            new byte[] {
                109,117,116,97,116,105,111,110,32,76,101,103,97,99,121,83,101,114,118,101,114,68,101,108,101,
                116,101,40,36,105,100,58,32,83,116,114,105,110,103,33,41,32,123,32,108,101,103,97,99,121,83,
                101,114,118,101,114,68,101,108,101,116,101,40,105,110,112,117,116,58,32,123,32,105,100,58,32,
                36,105,100,44,32,100,101,108,101,116,101,70,105,108,101,115,58,32,102,97,108,115,101,32,125,
                41,32,125
            };

        /// <summary>
        /// Decodes the Body bytes as UTF-8. Each read of Body allocates a new array, so the text is
        /// rebuilt on every call.
        /// </summary>
        public override string ToString() =>
            global::System.Text.Encoding.UTF8.GetString(Body);

        /// <summary>
        /// Gets the document info which contains meta information.
        /// </summary>
        public static LegacyServerDeleteMutationDocument Instance { get; } = new LegacyServerDeleteMutationDocument();
    }
}
