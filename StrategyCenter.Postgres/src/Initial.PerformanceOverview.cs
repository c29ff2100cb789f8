/*
 * Up creates the performanceOverview table, which holds one row of capital, cash-flow, profit and
 * trade-count figures per strategy and period, linked to the strategy table by a foreign key; Down
 * reverses it by dropping that table. Because the foreign key references strategy, that table must
 * already exist when Up runs.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(SqlDbContext))]
    [Migration("20240629010303_Initial")]
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only strategyId and period are required, and every metric column is nullable, so a
            // row can be inserted with just its key and have its figures filled in later. Capital
            // and other decimal figures use numeric with no set precision or scale, while the
            // three trade counts are plain integer.
            migrationBuilder.CreateTable(
                name: "performanceOverview",
                columns: table => new
                {
                    strategyId = table.Column<Guid>(type: "uuid", nullable: false),
                    period = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    open = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    close = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    startingCapital = table.Column<decimal>(type: "numeric", nullable: true),
                    closingCapital = table.Column<decimal>(type: "numeric", nullable: true),
                    peakCapital = table.Column<decimal>(type: "numeric", nullable: true),
                    troughCapital = table.Column<decimal>(type: "numeric", nullable: true),
                    marketOpenCapital = table.Column<decimal>(type: "numeric", nullable: true),
                    tradeOpenCapital = table.Column<decimal>(type: "numeric", nullable: true),
                    deposit = table.Column<decimal>(type: "numeric", nullable: true),
                    withdrawal = table.Column<decimal>(type: "numeric", nullable: true),
                    returnPd = table.Column<decimal>(type: "numeric", nullable: true),
                    netProfit = table.Column<decimal>(type: "numeric", nullable: true),
                    grossProfit = table.Column<decimal>(type: "numeric", nullable: true),
                    grossLoss = table.Column<decimal>(type: "numeric", nullable: true),
                    commission = table.Column<decimal>(type: "numeric", nullable: true),
                    tradeCount = table.Column<int>(type: "integer", nullable: true),
                    profitTradeCount = table.Column<int>(type: "integer", nullable: true),
                    lossTradeCount = table.Column<int>(type: "integer", nullable: true),
                    expectation = table.Column<decimal>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key allows at most one row per strategy per period, so
                    // inserting a second row with the same pair fails.
                    table.PrimaryKey("PK_performanceOverview", x => new { x.strategyId, x.period });
                    // Because of the cascade rule, deleting a strategy row also deletes all of its
                    // overview rows, and a strategyId that matches no strategy Id is rejected.
                    table.ForeignKey(
                        name: "FK_performanceOverview_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table discards every stored overview row and leaves the strategy table
            // as it is.
            migrationBuilder.DropTable(
                name: "performanceOverview");
        }
    }
}
