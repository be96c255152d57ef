/*
 * Registers the closed generic ActionResult<Name> as a GraphQL object type under the schema name
 * NameSaveResult.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.API.GraphQL;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Descriptors
{
    public class NameActionResultDescriptor : ObjectType<ActionResult<Name>>
    {
        protected override void Configure(IObjectTypeDescriptor<ActionResult<Name>> descriptor)
            => descriptor.Name("NameSaveResult");
    }
}
