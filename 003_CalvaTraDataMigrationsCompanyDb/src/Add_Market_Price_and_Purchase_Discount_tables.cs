/*
 * Creates three PostgreSQL tables in the company database as one Entity Framework Core migration:
 * market_price, purchase_discount and purchase_discount_detail. The DbContext attribute binds it
 * to CompanyDbContext. The Migration attribute gives the identifier that EF Core writes to its
 * migrations history table once Up has run, so the migration is applied at most once per database.
 * Up records the three CreateTable operations in order, and because none of them declares a
 * foreign key, reordering them would not break a constraint. Every column is declared
 * non-nullable, so each insert must supply a value for every column the database does not generate
 * itself.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Migration("20221028193124_Add_Market_Price_and_Purchase_Discount_tables")]
    public partial class Add_Market_Price_and_Purchase_Discount_tables : Migration
    {
        /// <summary>
        /// EF Core's migrator calls Up when the database is updated to or past this migration. The
        /// builder only collects operations here; the Npgsql provider then turns them into DDL and
        /// sends it to the server, so nothing touches the database while this method body runs.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The market_price id is a bigint identity column created BY DEFAULT. PostgreSQL
            // generates the next value when an insert leaves id out, but it still accepts an
            // explicit id. The columns m1 to m79 make 79 columns; m41 is text and the other 78 are
            // numeric(28,2). That type allows 28 significant digits, 2 of them after the point, so
            // at most 26 digits before it. PostgreSQL rounds extra decimals on insert, so 12.345
            // is stored as 12.35. A value with 27 or more integer digits fails with a numeric
            // overflow error.
            migrationBuilder.CreateTable(
                name: "market_price",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    m1 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m2 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m3 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m4 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m5 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m6 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m7 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m8 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m9 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m10 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m11 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m12 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m13 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m14 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m15 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m16 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m17 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m18 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m19 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m20 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m21 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m22 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m23 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m24 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m25 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m26 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m27 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m28 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m29 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m30 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m31 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m32 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m33 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m34 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m35 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m36 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m37 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m38 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m39 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m40 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m41 = table.Column<string>(type: "text", nullable: false),
                    m42 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m43 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m44 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m45 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m46 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m47 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m48 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m49 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m50 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m51 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m52 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m53 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m54 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m55 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m56 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m57 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m58 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m59 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m60 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m61 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m62 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m63 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m64 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m65 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m66 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m67 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m68 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m69 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m70 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m71 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m72 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m73 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m74 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m75 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m76 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m77 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m78 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    m79 = table.Column<decimal>(type: "numeric(28,2)", nullable: false)
                },
                constraints: table =>
                {
                    // The pk_market_price key makes id unique and not null and gives it a backing
                    // index. Rows inserted with explicit ids do not advance the identity sequence,
                    // so a later generated id can collide with one of them and be rejected.
                    table.PrimaryKey("pk_market_price", x => x.id);
                });

            // In purchase_discount the id is text with no generator, so the caller must supply a
            // unique string for every row. discount_date and latch_date are plain text. The
            // database therefore applies no date check, and ORDER BY or range comparisons on them
            // follow string order rather than calendar order. The creation, modification and
            // deletion event columns are non-null text, so an empty string, not NULL, is the only
            // way to leave one blank.
            migrationBuilder.CreateTable(
                name: "purchase_discount",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    store_id = table.Column<string>(type: "text", nullable: false),
                    master_id = table.Column<string>(type: "text", nullable: false),
                    discount_date = table.Column<string>(type: "text", nullable: false),
                    latch_date = table.Column<string>(type: "text", nullable: false),
                    supplier_id = table.Column<string>(type: "text", nullable: false),
                    currency_id = table.Column<string>(type: "text", nullable: false),
                    creation_event = table.Column<string>(type: "text", nullable: false),
                    modification_event = table.Column<string>(type: "text", nullable: false),
                    deletion_event = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // pk_purchase_discount enforces uniqueness on the text id. Inserting a second
                    // row with the same id fails with a unique-violation error instead of
                    // overwriting the first row.
                    table.PrimaryKey("pk_purchase_discount", x => x.id);
                });

            // In purchase_discount_detail the id is a bigint without the identity annotation, so
            // every insert must supply it. The constraints lambda adds nothing, so the table has
            // no primary key, unique constraint or foreign key. Duplicate rows are accepted, and
            // discount_id or master_id may hold values with no matching purchase_discount row.
            // article_id uses the same numeric(28,2) rounding as market_price. Npgsql quotes
            // identifiers, so the mixed-case isPurchaseOrder column must be written in double
            // quotes in raw SQL; otherwise PostgreSQL folds the name to lower case and cannot find
            // the column.
            migrationBuilder.CreateTable(
                name: "purchase_discount_detail",
                columns: table => new
                {
                    store_id = table.Column<string>(type: "text", nullable: false),
                    id = table.Column<long>(type: "bigint", nullable: false),
                    master_id = table.Column<string>(type: "text", nullable: false),
                    article_id = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    isPurchaseOrder = table.Column<string>(type: "text", nullable: false),
                    guid = table.Column<string>(type: "text", nullable: false),
                    discount_id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                });
        }
    }
}
