using CalvaTra.API.Validation;

namespace CalvaTra.API.Lib.ActionResults
{
    /// <summary>
    /// An entity a service loaded or created, with the state it is in.
    /// </summary>
    public interface IGetResult<out TData>
    {
        EntityState State { get; }
        TData Data { get; }
    }
}
