/*
 * Declares the company-name update as a one-shot request. ExecuteAsync sends the whole list of
 * company entries in one call and completes with a single result. Watch offers the same request as
 * an observable for callers that follow results over time. The result carries one boolean and
 * nothing else.
 */
using System;
using System.Collections.Generic;
using StrawberryShake;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    /// <summary>
    /// Sends the local ids and names of the companies to the licence server.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IUpdateCompanyNameMutation
        : global::StrawberryShake.IOperationRequestFactory
    {
        /// <summary>
        /// The entire list goes in one request, and the task yields one result for it.
        /// </summary>
        global::System.Threading.Tasks.Task<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>> ExecuteAsync(
            global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInput> input,
            global::System.Threading.CancellationToken cancellationToken = default);

        global::System.IObservable<global::StrawberryShake.IOperationResult<global::CalvaTra.Core.Modules.Configuration.Galaxy.IUpdateCompanyNameResult>> Watch(
            global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInput> input,
            global::StrawberryShake.ExecutionStrategy? strategy = null);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IUpdateCompanyNameResult
    {
        /// <summary>
        /// Read as a plain boolean straight from the response; no entity or nested object is
        /// involved.
        /// </summary>
        bool CompanyLocalNameUpdate { get; }
    }
}
