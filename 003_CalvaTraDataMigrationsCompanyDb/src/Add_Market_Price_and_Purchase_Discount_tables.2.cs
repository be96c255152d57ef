/*
 * Creates three PostgreSQL tables in the company database when applied, and drops them again when
 * reverted. market_price is one wide row type keyed by a bigint id with numbered numeric price
 * columns. purchase_discount and purchase_discount_detail form a header table and a line table,
 * both keyed by a text id. The class attributes bind the migration to CompanyDbContext and give it
 * the identifier EF Core uses to order migrations and record them in its history table. The EF
 * Core migrator calls Up and Down; Down must remove exactly what Up adds so a rollback restores
 * the earlier schema.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb;

[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
[Migration("20221028193124_Add_Market_Price_and_Purchase_Discount_tables")]
public partial class Add_Market_Price_and_Purchase_Discount_tables : Migration
{
    #region Overrides

    /// <summary>
    /// Each table gets its primary key inside the same CreateTable call, so the key constraint
    /// exists as soon as the table does. None of the three tables references another, so their
    /// order here carries no dependency.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // market_price has 81 columns: the bigint id, 78 numbered non-null numeric price columns,
        // and the non-null numeric fuel_price between price60 and price62. The remaining column is
        // the nullable text column tone, between price40 and price42. Every numeric column is
        // non-nullable with no default, so an insert must supply all 79 numeric values or
        // PostgreSQL rejects the row. PostgreSQL numeric without precision or scale keeps values
        // exactly as given, e.g. 1.2345 is stored with all four decimals.
        migrationBuilder.CreateTable(
            name: "market_price",
            columns: table => new
            {
                id = table.Column<long>(type: "bigint", nullable: false),
                price01 = table.Column<decimal>(type: "numeric", nullable: false),
                price02 = table.Column<decimal>(type: "numeric", nullable: false),
                price03 = table.Column<decimal>(type: "numeric", nullable: false),
                price04 = table.Column<decimal>(type: "numeric", nullable: false),
                price05 = table.Column<decimal>(type: "numeric", nullable: false),
                price06 = table.Column<decimal>(type: "numeric", nullable: false),
                price07 = table.Column<decimal>(type: "numeric", nullable: false),
                price08 = table.Column<decimal>(type: "numeric", nullable: false),
                price09 = table.Column<decimal>(type: "numeric", nullable: false),
                price10 = table.Column<decimal>(type: "numeric", nullable: false),
                price11 = table.Column<decimal>(type: "numeric", nullable: false),
                price12 = table.Column<decimal>(type: "numeric", nullable: false),
                price13 = table.Column<decimal>(type: "numeric", nullable: false),
                price14 = table.Column<decimal>(type: "numeric", nullable: false),
                price15 = table.Column<decimal>(type: "numeric", nullable: false),
                price16 = table.Column<decimal>(type: "numeric", nullable: false),
                price17 = table.Column<decimal>(type: "numeric", nullable: false),
                price18 = table.Column<decimal>(type: "numeric", nullable: false),
                price19 = table.Column<decimal>(type: "numeric", nullable: false),
                price20 = table.Column<decimal>(type: "numeric", nullable: false),
                price21 = table.Column<decimal>(type: "numeric", nullable: false),
                price22 = table.Column<decimal>(type: "numeric", nullable: false),
                price23 = table.Column<decimal>(type: "numeric", nullable: false),
                price24 = table.Column<decimal>(type: "numeric", nullable: false),
                price25 = table.Column<decimal>(type: "numeric", nullable: false),
                price26 = table.Column<decimal>(type: "numeric", nullable: false),
                price27 = table.Column<decimal>(type: "numeric", nullable: false),
                price28 = table.Column<decimal>(type: "numeric", nullable: false),
                price29 = table.Column<decimal>(type: "numeric", nullable: false),
                price30 = table.Column<decimal>(type: "numeric", nullable: false),
                price31 = table.Column<decimal>(type: "numeric", nullable: false),
                price32 = table.Column<decimal>(type: "numeric", nullable: false),
                price33 = table.Column<decimal>(type: "numeric", nullable: false),
                price34 = table.Column<decimal>(type: "numeric", nullable: false),
                price35 = table.Column<decimal>(type: "numeric", nullable: false),
                price36 = table.Column<decimal>(type: "numeric", nullable: false),
                price37 = table.Column<decimal>(type: "numeric", nullable: false),
                price38 = table.Column<decimal>(type: "numeric", nullable: false),
                price39 = table.Column<decimal>(type: "numeric", nullable: false),
                price40 = table.Column<decimal>(type: "numeric", nullable: false),
                tone = table.Column<string>(type: "text", nullable: true),
                price42 = table.Column<decimal>(type: "numeric", nullable: false),
                price43 = table.Column<decimal>(type: "numeric", nullable: false),
                price44 = table.Column<decimal>(type: "numeric", nullable: false),
                price45 = table.Column<decimal>(type: "numeric", nullable: false),
                price46 = table.Column<decimal>(type: "numeric", nullable: false),
                price47 = table.Column<decimal>(type: "numeric", nullable: false),
                price48 = table.Column<decimal>(type: "numeric", nullable: false),
                price49 = table.Column<decimal>(type: "numeric", nullable: false),
                price50 = table.Column<decimal>(type: "numeric", nullable: false),
                price51 = table.Column<decimal>(type: "numeric", nullable: false),
                price52 = table.Column<decimal>(type: "numeric", nullable: false),
                price53 = table.Column<decimal>(type: "numeric", nullable: false),
                price54 = table.Column<decimal>(type: "numeric", nullable: false),
                price55 = table.Column<decimal>(type: "numeric", nullable: false),
                price56 = table.Column<decimal>(type: "numeric", nullable: false),
                price57 = table.Column<decimal>(type: "numeric", nullable: false),
                price58 = table.Column<decimal>(type: "numeric", nullable: false),
                price59 = table.Column<decimal>(type: "numeric", nullable: false),
                price60 = table.Column<decimal>(type: "numeric", nullable: false),
                fuel_price = table.Column<decimal>(type: "numeric", nullable: false),
                price62 = table.Column<decimal>(type: "numeric", nullable: false),
                price63 = table.Column<decimal>(type: "numeric", nullable: false),
                price64 = table.Column<decimal>(type: "numeric", nullable: false),
                price65 = table.Column<decimal>(type: "numeric", nullable: false),
                price66 = table.Column<decimal>(type: "numeric", nullable: false),
                price67 = table.Column<decimal>(type: "numeric", nullable: false),
                price68 = table.Column<decimal>(type: "numeric", nullable: false),
                price69 = table.Column<decimal>(type: "numeric", nullable: false),
                price70 = table.Column<decimal>(type: "numeric", nullable: false),
                price71 = table.Column<decimal>(type: "numeric", nullable: false),
                price72 = table.Column<decimal>(type: "numeric", nullable: false),
                price73 = table.Column<decimal>(type: "numeric", nullable: false),
                price74 = table.Column<decimal>(type: "numeric", nullable: false),
                price75 = table.Column<decimal>(type: "numeric", nullable: false),
                price76 = table.Column<decimal>(type: "numeric", nullable: false),
                price77 = table.Column<decimal>(type: "numeric", nullable: false),
                price78 = table.Column<decimal>(type: "numeric", nullable: false),
                price79 = table.Column<decimal>(type: "numeric", nullable: false),
                price80 = table.Column<decimal>(type: "numeric", nullable: false)
            },
            constraints: table =>
            {
                // The key is id alone, and no identity or default annotation is set on id here, so
                // this statement does not make the database generate id values.
                table.PrimaryKey("pk_market_price", x => x.id);
            });

        // purchase_discount is the header table: a required text id, a nullable description, six
        // nullable text columns field2 to field7, and the nullable texts threshold_unit and
        // discount_unit. Every column except id accepts null, so a row holding only an id is
        // valid.
        migrationBuilder.CreateTable(
            name: "purchase_discount",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                description = table.Column<string>(type: "text", nullable: true),
                field2 = table.Column<string>(type: "text", nullable: true),
                field3 = table.Column<string>(type: "text", nullable: true),
                field4 = table.Column<string>(type: "text", nullable: true),
                field5 = table.Column<string>(type: "text", nullable: true),
                field6 = table.Column<string>(type: "text", nullable: true),
                field7 = table.Column<string>(type: "text", nullable: true),
                threshold_unit = table.Column<string>(type: "text", nullable: true),
                discount_unit = table.Column<string>(type: "text", nullable: true)
            },
            constraints: table =>
            {
                // Keying on text means ids compare by PostgreSQL text equality, so values that
                // differ only in case or trailing spaces are distinct keys, e.g. 'A1' and 'a1' can
                // both be inserted.
                table.PrimaryKey("pk_purchase_discount", x => x.id);
            });

        // purchase_discount_detail holds the lines. Its id has the same text type as
        // purchase_discount.id, and line_num numbers each line. threshhold is stored as nullable
        // text rather than a number, and discount is a required numeric. Because threshhold is
        // text, any numeric comparison against it needs a conversion by whoever reads it.
        migrationBuilder.CreateTable(
            name: "purchase_discount_detail",
            columns: table => new
            {
                line_num = table.Column<long>(type: "bigint", nullable: false),
                id = table.Column<string>(type: "text", nullable: false),
                threshhold = table.Column<string>(type: "text", nullable: true),
                discount = table.Column<decimal>(type: "numeric", nullable: false),
                comment = table.Column<string>(type: "text", nullable: true),
                field13 = table.Column<string>(type: "text", nullable: true),
                field14 = table.Column<string>(type: "text", nullable: true)
            },
            constraints: table =>
            {
                // The composite key lets one discount id have many lines but each (id, line_num)
                // pair only once. For example, ('D1', 1) and ('D1', 2) can coexist, while a second
                // ('D1', 1) is rejected. With id as the leading column, the key's index also
                // serves lookups by id alone. This migration declares no foreign key to
                // purchase_discount, so a line can exist for an id with no header row, and
                // deleting a header leaves its lines in place.
                table.PrimaryKey("pk_purchase_discount_detail", x => new { x.id, x.line_num });
            });
    }

    /// <summary>
    /// Reverts Up by dropping all three tables, which deletes their rows too; running Up again
    /// recreates empty tables, not the lost data.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Drops market_price together with all stored prices; no other table created here depends
        // on it.
        migrationBuilder.DropTable("market_price");

        // The header is dropped before its lines. That works only because no foreign key links the
        // two tables; if one pointed from purchase_discount_detail to purchase_discount, the
        // detail table would have to be dropped first.
        migrationBuilder.DropTable("purchase_discount");

        // Dropping the table also removes its composite key pk_purchase_discount_detail, so no
        // separate constraint drop is needed.
        migrationBuilder.DropTable("purchase_discount_detail");
    }

    #endregion
}
