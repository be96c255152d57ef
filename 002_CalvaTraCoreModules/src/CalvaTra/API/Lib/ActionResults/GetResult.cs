using System;
using CalvaTra.API.Validation;

namespace CalvaTra.API.Lib.ActionResults
{
    /// <summary>
    /// An entity a service loaded or created, with the state it is in; the validation context for
    /// it is made from that state.
    /// </summary>
    public class GetResult<TData, TContext> : IGetResult<TData>
        where TContext : ValidationContext
    {
        public EntityState State { get; set; }
        public TData Data { get; set; }

        /// <summary>
        /// A new context of type TContext in this result's state; members a context requires
        /// besides are left for the caller to set.
        /// </summary>
        public TContext GenerateValidationContext()
        {
            var context = Activator.CreateInstance<TContext>();
            context.State = State;
            return context;
        }
    }
}
