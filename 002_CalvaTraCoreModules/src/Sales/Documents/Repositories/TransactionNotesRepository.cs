/*
 * Finds one transaction note through the inherited Get query, matching on table name, transaction
 * id and group. If an invoice has no note, the note of its originating work order is re-pointed at
 * the invoice and saved, so later lookups find it directly.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Documents;

namespace CalvaTra.Core.Modules.Sales.Documents.Repositories
{
    public class TransactionNotesRepository : Repository<TransactionNote, CompanyDbContext>
    {
        public TransactionNotesRepository(CompanyDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Returns the note for a transaction. For an invoice without a note, the note of its originating work order
        /// is looked up and moved over to the invoice.
        /// </summary>
        public async Task<TransactionNote> GetTransactionNoteAsync(string tableName, string transactionId, string group)
        {
            var note = await Get().Where(n => n.TableName == tableName && n.TransactionId == transactionId && n.Group == group).FirstOrDefaultAsync();

            // Only invoices fall back to another note. A missing note for any other table name is
            // returned as null.
            if (note == null && tableName == "invoice")
            {
                var invoice = await context.Invoice.Where(i => i.Id == Convert.ToInt64(transactionId)).FirstOrDefaultAsync();

                if (invoice != null && invoice.OrigOrderId != 0)
                {
                    // The group must still match. The order id is compared as text because
                    // TransactionId is a string: invoice 42 with OrigOrderId 17 looks for
                    // work_order note "17".
                    note = await Get().Where(n => n.TableName == "work_order" && n.TransactionId == invoice.OrigOrderId.ToString() && n.Group == group).FirstOrDefaultAsync();

                    if (note != null)
                    {
                        // The note is moved, not copied, so it is no longer stored under its work
                        // order.
                        note.TransactionId = transactionId;
                        note.TableName = "invoice";
                        await context.SaveChangesAsync();
                    }
                }
            }

            return note;
        }
    }
}
