using System.Collections.Generic;
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

namespace CalvaTra.API.GraphQL
{
    /// <summary>
    /// What a mutation returns for an entity it validated and saved: the entity when it was
    /// saved, and every validation notice, nested ones with their field path.
    /// </summary>
    public class ActionResult<T>
    {
        public ActionResult(IValidateResult<T> result)
        {
            Data = result.Data;
            IsValid = result.IsValid;
            Validation = result.Validation?.GetFlattenedResults() ?? new List<ValidationNotice>();
        }

        public T Data { get; }
        public bool IsValid { get; }
        public List<ValidationNotice> Validation { get; }
    }
}
