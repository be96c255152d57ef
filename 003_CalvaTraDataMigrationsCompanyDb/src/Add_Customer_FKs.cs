/*
 * Links customers to their types and posted customer rows to customers through foreign keys,
 * repairing existing data first so that each constraint can be created. Up adds any missing
 * referenced type rows, indexes and constrains customer.customer_type_id, then deletes orphaned
 * posted rows before constraining them. Down drops both keys and the index, but does not remove
 * the added types or restore the deleted posted rows.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
	[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(CompanyDbContext))]
	[Microsoft.EntityFrameworkCore.Migrations.Migration("20211208185432_Add_Customer_FKs")]
    public partial class Add_Customer_FKs : Migration
    {
        /// <summary>
        /// Each data repair must run before its AddForeignKey, or creating the constraint fails on
        /// existing unmatched rows; a blank type id is given the description '(none)'.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            //Ensure all types in a customer record exist in the customer_type table
            migrationBuilder.Sql(@"
INSERT INTO customer_type
	SELECT t.id, CASE WHEN t.id = '' THEN '(none)' ELSE '' END AS description, '' AS privilege_codes, 0 AS gl_adder, 0 AS default_sale_gl_account_id,
		0.00 AS spare0, '' AS default_terms, 0 AS ar_discount_gl_account_id, '' AS hold_back_order_amount,
		0 AS ar_prepayment_gl_account_id, '' AS special_discount_level, '' AS dealer_customer_id, '' AS spare1
	FROM (
		SELECT customer_type_id AS id
		FROM customer
		GROUP BY customer_type_id
	) t
	LEFT JOIN customer_type AS ct ON ct.id = t.id
	WHERE ct.id IS NULL
");

			migrationBuilder.CreateIndex(
				name: "ix_customer_customer_type_id",
				table: "customer",
				column: "customer_type_id");

			// With Restrict, deleting a customer_type that a customer still uses is rejected.
			migrationBuilder.AddForeignKey(
				name: "fk_customer_customer_type_customer_type_id",
				table: "customer",
				column: "customer_type_id",
				principalTable: "customer_type",
				principalColumn: "id",
				onDelete: ReferentialAction.Restrict);

			//Delete all posted customer records that no longer exist in the customer data
			migrationBuilder.Sql(@"
DELETE
FROM customer_posted
WHERE id IN (
	SELECT customer_posted.id 
	FROM customer_posted
	LEFT JOIN customer ON customer.id = customer_posted.id
	WHERE customer.id IS NULL
)");

			// Posted rows share the customer's id, so Cascade deletes a customer's posted row
			// along with the customer.
			migrationBuilder.AddForeignKey(
				name: "fk_customer_posted_customer_id",
				table: "customer_posted",
				column: "id",
				principalTable: "customer",
				principalColumn: "id",
				onDelete: ReferentialAction.Cascade);
		}

        protected override void Down(MigrationBuilder migrationBuilder)
        {
			migrationBuilder.DropForeignKey(
				name: "fk_customer_customer_type_customer_type_id",
				table: "customer");

			migrationBuilder.DropForeignKey(
				name: "fk_customer_posted_customer_id",
				table: "customer_posted");

			// The index is dropped only after the key on that column has been removed.
			migrationBuilder.DropIndex(
				name: "ix_customer_customer_type_id",
				table: "customer");

		}
	}
}
