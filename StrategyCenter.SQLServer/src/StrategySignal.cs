/*
 * Adds a strategySignal table with at most one row per strategy, keyed by that strategy's own Id;
 * Up creates it and Down drops it again.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    public partial class StrategySignal : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "strategySignal",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false),
                    symbol = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    price = table.Column<decimal>(type: "decimal(15,7)", nullable: false),
                    position = table.Column<int>(type: "int", nullable: false),
                    kbarDatetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    serverDatetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    fileWriteDatetime = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    // The key is also the foreign key below, so Id is not an identity column and
                    // must hold an existing strategy Id before insert.
                    table.PrimaryKey("PK_strategySignal", x => x.Id);
                    // With NoAction, SQL Server rejects deleting a strategy that still has a
                    // signal row instead of cascading.
                    table.ForeignKey(
                        name: "FK_strategySignal_strategy_Id",
                        column: x => x.Id,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its foreign key.
            migrationBuilder.DropTable(
                name: "strategySignal");
        }
    }
}
