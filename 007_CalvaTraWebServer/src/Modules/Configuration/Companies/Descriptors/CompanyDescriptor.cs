using CalvaTra.Core.Configuration.Database.ApplicationModels;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.Descriptors
{
    /// <summary>
    /// The previous version's default-user links of a company are not part of the API.
    /// </summary>
    public class CompanyDescriptor : ObjectType<Company>
    {
        protected override void Configure(IObjectTypeDescriptor<Company> descriptor)
        {
            descriptor.Field(c => c.DefaultUsers).Ignore();
        }
    }
}
