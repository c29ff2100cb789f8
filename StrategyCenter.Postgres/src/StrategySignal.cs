/*
 * Adds the strategySignal table to the PostgreSQL schema and removes it on rollback. Up creates a
 * table whose Id is both its primary key and a foreign key to strategy.Id, so each strategy has at
 * most one signal row. Down drops the table.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace StrategyCenter.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class StrategySignal : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // decimal(15, 7) in the model snapshot is created as numeric(15,7), the PostgreSQL
            // name for that type. Id has no identity default, so every insert must supply the
            // owning strategy's Id.
            migrationBuilder.CreateTable(
                name: "strategySignal",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false),
                    symbol = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    price = table.Column<decimal>(type: "numeric(15,7)", nullable: false),
                    position = table.Column<int>(type: "integer", nullable: false),
                    kbarDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    serverDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    fileWriteDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_strategySignal", x => x.Id);
                    // NoAction makes deleting a strategy that still has a signal row fail instead
                    // of cascading.
                    table.ForeignKey(
                        name: "FK_strategySignal_strategy_Id",
                        column: x => x.Id,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its key and foreign key.
            migrationBuilder.DropTable(
                name: "strategySignal");
        }
    }
}
