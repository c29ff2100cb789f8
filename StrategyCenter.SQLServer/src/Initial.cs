/*
 * Undoes the Initial migration by dropping fifteen tables in the order listed, which EF Core runs
 * as successive DROP TABLE statements when the database is rolled back past this migration.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    // [DbContext] and [Migration("20240629010221_Initial")] are declared once, on the partial
    // class in Initial.Designer.cs.
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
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

            // The name order is a reserved word in SQL Server, and the SQL Server provider
            // brackets table names, so the drop still works.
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

            // The tables strategy, instrument, user and marketHours come last, so any earlier
            // table holding a foreign key to them is already gone when they are dropped.
            migrationBuilder.DropTable(
                name: "strategy");

            migrationBuilder.DropTable(
                name: "instrument");

            migrationBuilder.DropTable(
                name: "user");

            migrationBuilder.DropTable(
                name: "marketHours");
        }
    }
}
