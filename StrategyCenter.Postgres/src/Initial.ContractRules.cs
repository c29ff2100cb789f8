/*
 * Adds two tables to the Initial EF Core migration's Up step, each storing rule rows as pairs of
 * non-null text columns. The two tables are independent, with no foreign keys between them, so the
 * order in which they are created does not matter.
 */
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
            migrationBuilder.CreateTable(
                name: "contractRollRule",
                columns: table => new
                {
                    symbolRoot = table.Column<string>(type: "text", nullable: false),
                    previousContractMonth = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows at most one row per symbol root and previous
                    // contract month, so inserting a duplicate pair fails.
                    table.PrimaryKey("PK_contractRollRule", x => new { x.symbolRoot, x.previousContractMonth });
                });

            migrationBuilder.CreateTable(
                name: "contractSettlementRule",
                columns: table => new
                {
                    symbolRoot = table.Column<string>(type: "text", nullable: false),
                    contractMonth = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // This key has the same shape, with one row per symbol root and contract
                    // month.
                    table.PrimaryKey("PK_contractSettlementRule", x => new { x.symbolRoot, x.contractMonth });
                });
        }
    }
}
