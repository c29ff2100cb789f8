/*
 * Undoes the initial PostgreSQL schema by dropping fifteen tables, one per DropTable call, in the
 * order listed in Down, which runs when the migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace StrategyCenter.Postgres.Migrations
{
    // [DbContext] and [Migration("20240629010303_Initial")] are declared once, on the partial
    // class in Initial.Designer.cs.
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The drops run in the listed order, so a table must stay below any table whose
            // foreign key points at it, or PostgreSQL rejects the drop.
            migrationBuilder.DropTable(
                name: "auditLog");

            migrationBuilder.DropTable(
                name: "contractRollRule");

            migrationBuilder.DropTable(
                name: "contractSettlementRule");

            migrationBuilder.DropTable(
                name: "eventLog");

            migrationBuilder.DropTable(
                name: "internalOrder");

            migrationBuilder.DropTable(
                name: "order");

            migrationBuilder.DropTable(
                name: "performanceOverview");

            migrationBuilder.DropTable(
                name: "portfolio");

            migrationBuilder.DropTable(
                name: "positionChangeLog");

            migrationBuilder.DropTable(
                name: "strategyTag");

            migrationBuilder.DropTable(
                name: "transaction");

            // The strategy, instrument, user and marketHours tables come after every other table.
            migrationBuilder.DropTable(
                name: "strategy");

            migrationBuilder.DropTable(
                name: "instrument");

            migrationBuilder.DropTable(
                name: "user");

            // A table name missing from this list would remain after the revert.
            migrationBuilder.DropTable(
                name: "marketHours");
        }
    }
}
