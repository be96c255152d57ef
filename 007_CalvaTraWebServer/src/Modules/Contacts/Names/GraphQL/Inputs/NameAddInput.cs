/*
 * Input for creating a Name; it adds nothing to NameInputBase, so it carries the shared fields and
 * no Id.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Inputs;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Inputs
{
    public class NameAddInput : NameInputBase
    {
        public NameAddInput()
        {

        }

    }
}
