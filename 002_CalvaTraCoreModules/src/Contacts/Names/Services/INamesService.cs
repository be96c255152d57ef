/*
 * Defines the name workflow: get, create from a quote record, validate, and save, either in one
 * step or after a separate validation.
 */
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.Names.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Names.Services
{
    public interface INamesService
    {
        /// <summary>
        /// This is the same double-quote default as the customer service's. New receives it when no
        /// quote record id is passed.
        /// </summary>
        public const string DefaultQuoteRecordId = "\"";

        Task<NameResult> GetById(string id);

        Task<NameResult> New(Name name, string quoteRecordId = DefaultQuoteRecordId);

        Task<NameValidateResult> Validate(NameResult nameResult);

        Task<NameSaveResult> ValidateAndSave(NameResult nameResult);

        Task<NameSaveResult> Save(NameValidateResult validateResult);

        /// <summary>
        /// True when a name has the id, deleted or not.
        /// </summary>
        async Task<bool> Exists(string id) => await GetById(id) is not null;
    }
}
