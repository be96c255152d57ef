/*
 * Full-update input: every shared field plus the Id of the Name to replace, which defaults to an
 * empty string.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Inputs;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Inputs
{
    public class NameUpdateInput : NameInputBase
    {
        public string Id { get; init; } = string.Empty;

    }
}
