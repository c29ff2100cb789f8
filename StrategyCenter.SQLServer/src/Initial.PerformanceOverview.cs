/*
 * Defines the schema step that adds the performanceOverview table to SQL Server, storing one row
 * of return, drawdown, position and excess-rate figures per strategy and period. Up creates the
 * table with a composite key and a cascading link to the strategy table, and Down drops it again
 * to undo the step.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column is declared non-nullable, so each insert must supply all values. The
            // strings prePeriodInfo and hsReturnRate are nvarchar(max), while the other rate and
            // position figures are float.
            migrationBuilder.CreateTable(
                name: "performanceOverview",
                columns: table => new
                {
                    strategyId = table.Column<int>(type: "int", nullable: false),
                    period = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    periodStartTime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    periodEndTime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    initAmount = table.Column<double>(type: "float", nullable: false),
                    initSecCnt = table.Column<int>(type: "int", nullable: false),
                    annualROR = table.Column<double>(type: "float", nullable: false),
                    maxDrawdown = table.Column<double>(type: "float", nullable: false),
                    maxDrawdownM = table.Column<double>(type: "float", nullable: false),
                    tradeDaysNow = table.Column<int>(type: "int", nullable: false),
                    tradeDaysBefore = table.Column<int>(type: "int", nullable: false),
                    preDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    prePeriodInfo = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    hsReturnRate = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    localReturnRate = table.Column<double>(type: "float", nullable: false),
                    indexMarketReturnRate = table.Column<double>(type: "float", nullable: false),
                    riskParityWeightReturnRate = table.Column<double>(type: "float", nullable: false),
                    localPositionNum = table.Column<double>(type: "float", nullable: false),
                    indexMarketPositionNum = table.Column<double>(type: "float", nullable: false),
                    riskParityWeightPositionNum = table.Column<double>(type: "float", nullable: false),
                    localExcessRate = table.Column<double>(type: "float", nullable: false),
                    indexMarketExcessRate = table.Column<double>(type: "float", nullable: false),
                    riskParityWeightExcessRate = table.Column<double>(type: "float", nullable: false)
                },
                constraints: table =>
                {
                    // The key is composite, so a strategy can have many rows, but only one per
                    // period string. A second row with the same strategyId and period is rejected.
                    // period is nvarchar(450) because 450 characters at 2 bytes each is 900 bytes,
                    // which keeps it within SQL Server's index key size limit.
                    table.PrimaryKey("PK_performanceOverview", x => new { x.strategyId, x.period });
                    // The "strategy" table with an "Id" column must already exist when this runs.
                    // Cascade means deleting a strategy also deletes all of its overview rows.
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
            // Dropping the table discards every stored overview row, along with its key and
            // foreign key.
            migrationBuilder.DropTable(
                name: "performanceOverview");
        }
    }
}
