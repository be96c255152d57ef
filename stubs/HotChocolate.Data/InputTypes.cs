// Stand-in for HotChocolate.Data's filter and sort input types: a type's Configure names what is
// left out; the stand-in attributes pass results through, so nothing reads it.
using System.Linq.Expressions;

namespace HotChocolate.Data.Filters
{
    public interface IFilterInputTypeDescriptor<T>
    {
        IFilterInputTypeDescriptor<T> Name(string value);

        IFilterInputTypeDescriptor<T> Ignore(Expression<Func<T, object>> property);

        IFilterFieldDescriptor Field<TField>(Expression<Func<T, TField>> property);
    }

    public interface IFilterFieldDescriptor
    {
        IFilterFieldDescriptor Name(string value);

        IFilterFieldDescriptor Ignore(bool ignore = true);
    }

    public class FilterInputType<T>
    {
        protected virtual void Configure(IFilterInputTypeDescriptor<T> descriptor) { }
    }
}

namespace HotChocolate.Data.Sorting
{
    public interface ISortInputTypeDescriptor<T>
    {
        ISortInputTypeDescriptor<T> Ignore(Expression<Func<T, object>> property);
    }

    public class SortInputType<T>
    {
        protected virtual void Configure(ISortInputTypeDescriptor<T> descriptor) { }
    }
}
