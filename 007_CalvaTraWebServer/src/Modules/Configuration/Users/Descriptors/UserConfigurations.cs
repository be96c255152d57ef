/*
 * Hides the user's Claims property from GraphQL. UserDescriptor removes it from the User object
 * type and UserFilterType removes it from the filter input, so claims can be neither selected nor
 * filtered on.
 */
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using HotChocolate.Data.Filters;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Users.Descriptors
{
    public class UserDescriptor : ObjectType<User>
    {
        protected override void Configure(IObjectTypeDescriptor<User> descriptor)
        {
            descriptor.Field(u => u.Claims).Ignore();
        }
    }

    public class UserFilterType : FilterInputType<User>
    {
        protected override void Configure(IFilterInputTypeDescriptor<User> descriptor)
        {
            descriptor.Field(u => u.Claims).Ignore();
        }
    }
}
