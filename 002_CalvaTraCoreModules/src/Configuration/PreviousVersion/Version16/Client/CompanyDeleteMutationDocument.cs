/*
 * Holds the fixed mutation body and its hash for the company-delete operation. The constructor is
 * private, so the static Instance is the only object. CompanyDeleteMutation passes that Instance
 * as the document and uses Instance.Hash.Value as the request id. Kind marks the operation as a
 * mutation, and ToString turns the Body bytes back into text.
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
    public partial class CompanyDeleteMutationDocument
        : global::StrawberryShake.IDocument
    {
        /// <summary>
        /// Private, so Instance is the only way to obtain the document.
        /// </summary>
        private CompanyDeleteMutationDocument() { }

        /// <summary>
        /// Gets the document hash.
        /// </summary>
        public global::StrawberryShake.DocumentHash Hash { get; } =
            new global::StrawberryShake.DocumentHash(
                "md5Hash",
                "67d83bf58724a4fd6243b050e15a5290");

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
                109,117,116,97,116,105,111,110,32,67,111,109,112,97,110,121,68,101,108,101,116,101,40,36,99,
                111,109,112,97,110,121,73,100,58,32,83,116,114,105,110,103,33,41,32,123,32,99,111,109,112,97,
                110,121,68,101,108,101,116,101,40,105,100,58,32,36,99,111,109,112,97,110,121,73,100,44,32,100,
                101,108,101,116,101,68,97,116,97,98,97,115,101,58,32,102,97,108,115,101,41,32,123,32,95,95,
                116,121,112,101,110,97,109,101,32,99,111,109,112,97,110,121,73,100,32,125,32,125
            };

        /// <summary>
        /// Decodes Body as UTF-8. Body builds a new byte array on every read, so each call decodes
        /// a fresh copy.
        /// </summary>
        public override string ToString() =>
            global::System.Text.Encoding.UTF8.GetString(Body);

        /// <summary>
        /// Gets the document info which contains meta information.
        /// </summary>
        public static CompanyDeleteMutationDocument Instance { get; } = new CompanyDeleteMutationDocument();
    }
}
