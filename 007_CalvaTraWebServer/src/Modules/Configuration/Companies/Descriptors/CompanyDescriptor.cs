using CalvaTra.Core.Configuration.Database.ApplicationModels;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.Descriptors
{
    /// <summary>
    /// The application database does not keep the previous version's default users of a company.
    /// </summary>
    public class CompanyDescriptor : ObjectType<Company>
    {
        protected override void Configure(IObjectTypeDescriptor<Company> descriptor)
        {
            descriptor.Field(c => c.DefaultUsers).Ignore();
        }
    }
}
