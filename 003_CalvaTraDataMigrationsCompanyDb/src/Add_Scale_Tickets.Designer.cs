using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210713191054_Add_Scale_Tickets")]
    public partial class Add_Scale_Tickets : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                    name: "scale_tickets",
                    columns: table => new
                    {
                        id = table.Column<long>(type: "bigint", nullable: false)
                            .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                        broker = table.Column<string>(type: "text", nullable: true),
                        ticket = table.Column<string>(type: "text", nullable: true),
                        grower = table.Column<string>(type: "text", nullable: true),
                        truckid = table.Column<string>(type: "text", nullable: true),
                        psid = table.Column<string>(type: "text", nullable: true),
                        gross = table.Column<string>(type: "text", nullable: true),
                        tare = table.Column<string>(type: "text", nullable: true),
                        net = table.Column<string>(type: "text", nullable: true),
                        dockage = table.Column<string>(type: "text", nullable: true),
                        net_dockage = table.Column<string>(type: "text", nullable: true),
                        other_dockage = table.Column<string>(type: "text", nullable: true),
                        source_id = table.Column<long>(type: "bigint", nullable: false),
                        time_stamp = table.Column<System.DateTime>(type: "timestamp without time zone", nullable: true),
                        cost = table.Column<string>(type: "text", nullable: true),
                        item_id = table.Column<long>(type: "bigint", nullable: false),
                        delivery_date_time = table.Column<System.DateTime>(type: "timestamp without time zone", nullable: true),
                        lab_agent = table.Column<string>(type: "text", nullable: true),
                        customer_id = table.Column<long>(type: "bigint", nullable: false),
                        basis_contract_number = table.Column<string>(type: "text", nullable: true),
                        contract = table.Column<string>(type: "text", nullable: true),
                        contract_row = table.Column<string>(type: "text", nullable: true),
                        contract_dispo_id = table.Column<string>(type: "text", nullable: true),
                        contract_disposition = table.Column<string>(type: "text", nullable: true),
                        settlement_total_addtl_cost = table.Column<decimal>(type: "numeric", nullable: false),
                        vendor_id = table.Column<long>(type: "bigint", nullable: false),
                        credit_card_transaction_id = table.Column<long>(type: "bigint", nullable: true),
                        car_number = table.Column<string>(type: "text", nullable: true),
                        _post_time = table.Column<System.DateTime>(type: "timestamp without time zone", nullable: true),
                        weighmaster = table.Column<string>(type: "text", nullable: true),
                        net_on_contract = table.Column<decimal>(type: "numeric", nullable: false),
                        metric = table.Column<decimal>(type: "numeric", nullable: false),
                        metric_net = table.Column<decimal>(type: "numeric", nullable: false),
                        weight_loss = table.Column<decimal>(type: "numeric", nullable: false),
                        additional_amount = table.Column<decimal>(type: "numeric", nullable: false),
                        application_data = table.Column<string>(type: "text", nullable: true),
                        scanned_image = table.Column<string>(type: "text", nullable: true)
                    },
                    constraints: table =>
                    {
                        table.PrimaryKey("pk_scale_tickets", x => x.id);
                        table.ForeignKey(
                                name: "fk_scale_tickets_credit_card_transaction_credit_card_transacti",
                                column: x => x.credit_card_transaction_id,
                                principalTable: "credit_card_transaction",
                                principalColumn: "id",
                                onDelete: ReferentialAction.Restrict);
                        table.ForeignKey(
                                name: "fk_scale_tickets_customer_customer_id",
                                column: x => x.customer_id,
                                principalTable: "customer",
                                principalColumn: "id",
                                onDelete: ReferentialAction.Restrict);
                        table.ForeignKey(
                                name: "fk_scale_tickets_item_item_id",
                                column: x => x.item_id,
                                principalTable: "item",
                                principalColumn: "id",
                                onDelete: ReferentialAction.Restrict);
                        table.ForeignKey(
                                name: "fk_scale_tickets_vendor_vendor_id",
                                column: x => x.vendor_id,
                                principalTable: "vendor",
                                principalColumn: "id",
                                onDelete: ReferentialAction.Restrict);
                    });

            migrationBuilder.CreateIndex(
                    name: "ix_scale_tickets_credit_card_transaction_id",
                    table: "scale_tickets",
                    column: "credit_card_transaction_id");

            migrationBuilder.CreateIndex(
                    name: "ix_scale_tickets_customer_id",
                    table: "scale_tickets",
                    column: "customer_id");

            migrationBuilder.CreateIndex(
                    name: "ix_scale_tickets_item_id",
                    table: "scale_tickets",
                    column: "item_id");

            migrationBuilder.CreateIndex(
                    name: "ix_scale_tickets_vendor_id",
                    table: "scale_tickets",
                    column: "vendor_id");
        }
    }
}
