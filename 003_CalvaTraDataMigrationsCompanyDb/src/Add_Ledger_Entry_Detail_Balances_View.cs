/*
 * Migration that creates a database view giving each ledger entry detail line its running account
 * balance, and drops that view on rollback.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240105230722_Add_Ledger_Entry_Detail_Balances_View")]
    public partial class Add_Ledger_Entry_Detail_Balances_View : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Balance is a running sum per GL account, ordered by entry date, entry id, then line
            // number, of debit minus credit times a sign: +1 for Asset or Expense, -1 otherwise,
            // +1 if absent from gl_accounts_chart(1); e.g. a 100 Revenue credit adds (0-100)*-1 =
            // 100.
            migrationBuilder.Sql(@"create or replace view core.ledger_entry_detail_balances as
with account_type as (
    select c.id, c.account_type, c.name,
           case when c.account_type in ('Asset', 'Expense') then 1 else -1 end account_sign
    from gl_accounts_chart(1) c
)
select d.id ledger_entry_detail_id,
       sum((d.debit_amount - d.credit_amount) * coalesce(c.account_sign, 1)) 
            over (partition by d.gl_account_id order by e.date, e.id, d.line_num) balance
from core.ledger_entry_details d
join core.ledger_entries e on e.id = d.ledger_entry_id
left join account_type c on c.id = d.gl_account_id
order by e.date desc, e.id desc, d.id desc;", false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The "if exists" clause lets this rollback succeed even when the view is not present.
            migrationBuilder.Sql(@"drop view if exists core.ledger_entry_detail_balances", false);
        }
    }
}
