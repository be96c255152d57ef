/*
 * Patch input whose nullable FullName hides the base property, so an omitted name reads as null
 * and leaves the stored name unchanged.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Inputs;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Inputs
{
    public class NameUpdatePartialInput : NameInputBase
    {
        public new string? FullName { get; init; } = null;
        public string Id { get; init; } = string.Empty;

    }
}
