/*
 * An Entity Framework Core migration for the company database that installs a PostgreSQL SQL
 * function, open_payables, reporting which vendor bills were still unpaid on a given date and by
 * how much. Up creates or replaces the function and Down drops it. Inside the function, bills are
 * split by their pay_by_serial term. Ordinary bills are totalled per GL account. Serial bills are
 * split per item and serial number. Payments made on or before the date are matched to each group,
 * and the remaining amounts of both kinds are combined, with vendor names, into one result.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200603122636_Add_Open_Payables_Function")]
    public partial class Add_Open_Payables_Function : Migration
    {
        /// <summary>
        /// CREATE OR REPLACE lets this step run even when a function with this signature already
        /// exists, overwriting its body. Passing false keeps the statement inside the migration's
        /// transaction.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A bill's date is date_received when pay_code is 'S' and control_date otherwise. A
            // bill counts as open when that date is on or before ondate and it has no bill_posted
            // date after ondate, since a missing posted row is coalesced to 9999-12-31. For bills
            // paid by account, each line gets a share of the bill's payments in proportion to its
            // size. For example, a bill of 1000 with 400 paid and a line of 250 gives a line
            // payment of round(400/1000*250, 2) = 100, leaving 150 open. Serial bills with no
            // serial numbers get one synthetic serial: 'B' plus the bill id padded to eight
            // digits, so bill 42 becomes B00000042. Payments are matched to serials by the text
            // item/serial. STRICT means the function is not evaluated for a null date.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.open_payables(ondate date)
    RETURNS TABLE(gl_id bigint, bill_id bigint, by_serial text, item_id text, serial text, 
				  bill_date date, receive_date date, vendor_id text, vendor_name text, pay_code text, open_amount numeric) 
    LANGUAGE 'sql'

    COST 100
    STABLE STRICT 
    ROWS 1000
AS $BODY$
WITH BillByAccount AS (
	SELECT gl_account_id AS gl, bill.id AS billid, CASE pay_code WHEN 'S' THEN date_received ELSE control_date END AS billdate, date_received,
		bill.total_amount AS billamount, pay_code, vendor_id, 
		SUM(amount + freight_amount) AS lineamount 
	FROM bill LEFT JOIN bill_posted ON bill.id = bill_posted.id LEFT JOIN bill_detail ON bill.id = bill_detail.id 
	WHERE CASE pay_code WHEN 'S' THEN date_received ELSE control_date END <= OnDate
		AND coalesce(bill_posted.date,'12/31/9999') > OnDate
		AND (amount + freight_amount) <> 0
		AND terms->>'pay_by_serial' NOT IN('Y' ,'C')
		AND COALESCE(pay_code, '') NOT IN('C','A','M')
		AND COALESCE(price_update_id, '') <> 'F'
	GROUP BY gl_account_id, bill.id, pay_code 
), BillBySerial AS (
	SELECT gl_account_id as gl, bill.id as billid, CASE pay_code WHEN 'S' THEN date_received ELSE control_date END AS billdate, 
		bill.total_amount as billamount, pay_code, vendor_id,
		CASE WHEN jsonb_array_length(lot_serial_numbers->'serial_numbers') > 0 THEN item_id END AS item, 
							  jsonb_array_elements_text(serialnum.serial) AS serial,
		SUM(CASE WHEN jsonb_array_length(lot_serial_numbers->'serial_numbers') > 0 THEN
											 round(bill_detail.amount / @quantity,2) ELSE bill_detail.amount END) AS serialamount
	FROM bill LEFT JOIN bill_posted ON bill.id = bill_posted.id LEFT JOIN bill_detail ON bill.id = bill_detail.id 
						  CROSS JOIN LATERAL (
										 SELECT CASE WHEN jsonb_array_length(lot_serial_numbers->'serial_numbers') > 0 
										 THEN lot_serial_numbers->'serial_numbers' 
										 ELSE jsonb_build_array(concat('B', right(concat('00000000',bill.id),8)))
										END AS serial) AS serialnum
	WHERE CASE pay_code WHEN 'S' THEN date_received ELSE control_date END <= OnDate
		AND coalesce(bill_posted.date,'12/31/9999') > OnDate
		AND terms->>'pay_by_serial' IN ('Y' ,'C')
		AND COALESCE(pay_code, '') NOT IN('C','A','M') 
	GROUP BY gl, bill.id, pay_code, item, serial
), PaidByBill AS (
	Select CAST(APC.record0id as integer) as billid, max(apd.date) as paydate, sum(APC.amount) as BillPayAmount
	FROM accounts_payable_check as APC
	LEFT JOIN accounts_payable_check as APD on left(apc.id,11) = apd.id
	WHERE APC.table0id = 'B'
		AND apd.date <= OnDate
	GROUP BY billid
), PaidBySerial AS (
	Select CAST(APC.record0id AS integer) as billid, APC.record1id as serial, max(apd.date) as paydate, SUM(APC.amount) as PayAmount
	FROM accounts_payable_check AS APC 
	LEFT JOIN accounts_payable_check AS APD on left(apc.id,11) = apd.id
	WHERE APC.table1id = '<' 
		AND APC.table0id = 'B'
		AND apd.date <= OnDate
	GROUP BY APC.record0id, APC.record1id
), OpenByAccount AS (
	Select BBA.gl, BBA.billid, BBA.billdate, BBA.date_received, BBA.vendor_id, billamount, pay_code, lineamount, PBA.paydate, COALESCE(PBA.billpayamount,0),
	COALESCE(ROUND(PBA.billpayamount / billamount * lineamount, 2),0) as linepayamount
	FROM BillByAccount AS BBA LEFT JOIN PaidByBill as PBA ON BBA.billid = PBA.billid
	WHERE (billamount <> COALESCE(PBA.billpayamount,0) OR paydate IS null) and lineamount <> 0
	ORDER BY gl, billid
), OpenBySerial AS (
	SELECT BBS.gl, BBS.billid, BBS.billdate, BBS.vendor_id, BBS.billamount, BBS.pay_code, PBB.paydate, PBB.billpayamount, BBS.item, BBS.serial, BBS.serialamount, 
	SUM(serialamount) OVER (partition by BBS.billid, BBS.item, BBS.serial) as serialtotal, COALESCE(payamount,0) as payamount
	FROM BillBySerial as BBS LEFT JOIN PaidBySerial as PBS 
		ON BBS.billid = CAST(PBS.billid AS INTEGER) AND CONCAT(BBS.item,'/',BBS.serial) = PBS.serial
	LEFT JOIN PaidByBill AS PBB ON BBS.billid = PBB.billid
	WHERE (billamount <> coalesce(billpayamount,0) or PBB.paydate IS null)
	ORDER BY gl, serial desc, billid
), OpenAP AS (
	SELECT gl, billid, 'Y' as byserial, item, serial, billdate, null, vendor_id, vendor.name, pay_code, round(sum(serialamount - CASE WHEN serialtotal <> 0 THEN (payamount / serialtotal * serialamount) ELSE (0) END),2) as openamount
	FROM openbyserial 
	LEFT JOIN vendor ON vendor_id = vendor.id
	WHERE payamount <> serialtotal or (payamount = 0 and serialtotal = 0 and serialamount <> 0)
	GROUP BY gl, billid, item, serial, billdate, vendor_id, vendor.name, pay_code
	UNION
	SELECT gl, billid, 'N', null, null, billdate, date_received, vendor_id, vendor.name, pay_code, sum(lineamount-linepayamount) as openamount
	FROM openbyaccount 
	LEFT JOIN vendor ON vendor_id = vendor.id
	GROUP BY gl, billid, billdate, date_received, vendor_id, vendor.name, pay_code
	ORDER BY gl, billid, billdate, item, serial
)
SELECT * FROM OpenAP;
$BODY$;
			", false);
        }

        /// <summary>
        /// Reverts Up by removing the function so that an earlier schema no longer exposes it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS lets the rollback succeed even when the function is already gone. The
            // argument list names the exact overload to drop.
            migrationBuilder.Sql(@"DROP FUNCTION IF EXISTS public.open_payables(ondate date);", false);
        }
    }
}
