// Stand-in for HotChocolate.Data, which no package source serves for HotChocolate 15: the
// attributes exist and hand the resolver's IQueryable through unchanged; UseFirstOrDefault returns
// the first row for real.
using System.Collections;
using System.Reflection;
using HotChocolate.Types;
using HotChocolate.Types.Descriptors;

namespace HotChocolate.Data
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class UseFilteringAttribute : ObjectFieldDescriptorAttribute
    {
        public UseFilteringAttribute(Type filterType = null) { }

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member) { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class UseSortingAttribute : ObjectFieldDescriptorAttribute
    {
        public UseSortingAttribute(Type sortType = null) { }

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member) { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class UseProjectionAttribute : ObjectFieldDescriptorAttribute
    {
        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member) { }
    }

    /// <summary>
    /// Turns a list field into a field of its element type holding the first element, or null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class UseFirstOrDefaultAttribute : ObjectFieldDescriptorAttribute
    {
        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member)
        {
            var returnType = member is MethodInfo m ? m.ReturnType : ((PropertyInfo)member).PropertyType;
            if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
            {
                returnType = returnType.GetGenericArguments()[0];
            }
            var elementType = returnType.GetInterfaces().Append(returnType)
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .GetGenericArguments()[0];
            descriptor.Extend().Definition.Type = context.TypeInspector.GetTypeRef(elementType, TypeContext.Output);
            descriptor.Use(next => async ctx =>
            {
                await next(ctx);
                if (ctx.Result is IEnumerable rows)
                {
                    ctx.Result = rows.Cast<object>().FirstOrDefault();
                }
            });
        }
    }
}
