/*
 * Defines the schema step that creates two SQL Server tables of contract rules and the step that
 * removes them again. Up builds both tables and Down drops them, so applying and then reverting
 * leaves neither table behind. Each table is keyed on a symbol root plus a month string rather
 * than on its id column.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(SqlDbContext))]
    [Migration("20240629010221_Initial")]
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column is non-null, so each insert must supply all seven values. The key
            // columns are nvarchar(450) because 450 characters at two bytes each reach SQL
            // Server's 900-byte limit for an index key.
            migrationBuilder.CreateTable(
                name: "contractRollRule",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    symbolRoot = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    previousContractMonth = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    currentContractMonth = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    rollDateFirst = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    token = table.Column<long>(type: "bigint", nullable: false),
                    ConcurrencyCheckToken = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows one roll rule per symbol root and previous month. A
                    // second row for the same pair fails with a key violation, even with a new id,
                    // since id has no key or unique index.
                    table.PrimaryKey("PK_contractRollRule", x => new { x.symbolRoot, x.previousContractMonth });
                });

            // Settlement timing and day text columns are nvarchar(max) and nullable, but the int
            // offsets and sort value are required.
            migrationBuilder.CreateTable(
                name: "contractSettlementRule",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    symbolRoot = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    contractMonth = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    sqlSort = table.Column<int>(type: "int", nullable: false),
                    lastTras = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    lastTrad = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    settlementTiming = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    settlementDay = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    timezoneOffset = table.Column<int>(type: "int", nullable: false),
                    daysOffset = table.Column<int>(type: "int", nullable: false),
                    token = table.Column<long>(type: "bigint", nullable: false),
                    ConcurrencyCheckToken = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // Key columns stay nvarchar(450) here because nvarchar(max) columns cannot be
                    // part of an index key.
                    table.PrimaryKey("PK_contractSettlementRule", x => new { x.symbolRoot, x.contractMonth });
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table declares a foreign key, so the two drops can run in either order.
            migrationBuilder.DropTable(
                name: "contractRollRule");

            migrationBuilder.DropTable(
                name: "contractSettlementRule");
        }
    }
}
