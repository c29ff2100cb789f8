/*
 * Adds the tradingSymbolRoot table in Up and drops it in Down, so rolling back this migration
 * exactly undoes it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace StrategyCenter.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class TradingSymbolRoot : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both columns are non-nullable and capped at 30 characters, so a row needs an id and
            // a name.
            migrationBuilder.CreateTable(
                name: "tradingSymbolRoot",
                columns: table => new
                {
                    id = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    name = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false)
                },
                constraints: table =>
                {
                    // Keying on id rejects a second row with the same id.
                    table.PrimaryKey("PK_tradingSymbolRoot", x => x.id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also discards every row stored in it.
            migrationBuilder.DropTable(
                name: "tradingSymbolRoot");
        }
    }
}
