using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace StrategyCenter.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class StrategyMaxOrderMultiplier : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing strategy rows receive 3 when the column is added, so the NOT NULL
            // constraint holds without a separate backfill step.
            migrationBuilder.AddColumn<int>(
                name: "maxOrderMultiplier",
                table: "strategy",
                type: "integer",
                nullable: false,
                defaultValue: 3);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored multiplier; reapplying Up resets all rows
            // to 3.
            migrationBuilder.DropColumn(
                name: "maxOrderMultiplier",
                table: "strategy");
        }
    }
}
