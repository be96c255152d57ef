// Stand-in for HotChocolate.Data, which no package source serves for HotChocolate 15: the
// attributes exist; filtering and sorting hand the resolver's IQueryable through unchanged,
// UseProjection includes the selected navigations in the EF query, UseFirstOrDefault returns the
// first row for real.
using System.Collections;
using System.Reflection;
using HotChocolate.Execution.Processing;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using HotChocolate.Types.Descriptors;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query;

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

    /// <summary>
    /// Includes each selected field that is a navigation of the returned entity, nested ones as a
    /// path ("LineItems.Item"); owned types come with their owner anyway.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class UseProjectionAttribute : ObjectFieldDescriptorAttribute
    {
        private static readonly MethodInfo Include = new Func<IQueryable<object>, string, IQueryable<object>>(
            EntityFrameworkQueryableExtensions.Include).Method.GetGenericMethodDefinition();

        protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo member)
        {
            descriptor.Use(next => async ctx =>
            {
                await next(ctx);
                if (ctx.Result is not IQueryable query)
                {
                    return;
                }
                var root = query.Expression;
                while (root is System.Linq.Expressions.MethodCallExpression call)
                {
                    root = call.Arguments[0];
                }
                if (root is EntityQueryRootExpression { EntityType: var entity } && entity.ClrType == query.ElementType)
                {
                    ctx.Result = Paths(ctx, ctx.Selection, entity, "")
                        .Aggregate(query, (q, path) => (IQueryable)Include.MakeGenericMethod(q.ElementType).Invoke(null, [q, path]));
                }
            });
        }

        /// <summary>
        /// Above the entity (a connection, its edges) the selection is followed down to the rows.
        /// </summary>
        private static IEnumerable<string> Paths(IResolverContext ctx, ISelection selection, IEntityType entity, string prefix)
        {
            if (selection.Type.NamedType() is not ObjectType type)
            {
                return [];
            }
            return ctx.GetSelections(type, selection).SelectMany(child =>
            {
                if (type.RuntimeType != entity.ClrType)
                {
                    return Paths(ctx, child, entity, prefix);
                }
                var navigation = child.Field.Member == null ? null : entity.FindNavigation(child.Field.Member.Name);
                if (navigation == null || navigation.TargetEntityType.IsOwned())
                {
                    return [];
                }
                var path = prefix + navigation.Name;
                return Paths(ctx, child, navigation.TargetEntityType, path + ".").DefaultIfEmpty(path);
            });
        }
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
