using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Tables are created parents first (marketHours, user, instrument, strategy) so that
            // every inline foreign key below points at a table that already exists. Column types,
            // lengths, defaults, keys, indexes and delete behaviours follow the target model in
            // Initial.Designer.cs (BuildTargetModel).
            migrationBuilder.CreateTable(
                name: "auditLog",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    tableName = table.Column<string>(type: "nvarchar(64)", maxLength: 64, nullable: false),
                    recordId = table.Column<string>(type: "nvarchar(300)", maxLength: 300, nullable: false),
                    action = table.Column<string>(type: "nvarchar(6)", maxLength: 6, nullable: false),
                    oldValue = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    newValue = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    datetime = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    // auditLog has no foreign key, so its rows stay when the row they describe is
                    // deleted.
                    table.PrimaryKey("PK_auditLog", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "contractRollRule",
                columns: table => new
                {
                    symbolRoot = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    previousContractMonth = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    nextContractMonth = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    settlementPrice = table.Column<decimal>(type: "decimal(15,5)", nullable: true),
                    nextContractPrice = table.Column<decimal>(type: "decimal(15,5)", nullable: true),
                    scheduleDatetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    triggered = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    triggeredDatetime = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // There is one roll rule per symbol root and previous contract month; a second
                    // rule for the same pair is rejected. No foreign key ties symbolRoot to
                    // instrument.
                    table.PrimaryKey("PK_contractRollRule", x => new { x.symbolRoot, x.previousContractMonth });
                });

            migrationBuilder.CreateTable(
                name: "contractSettlementRule",
                columns: table => new
                {
                    symbolRoot = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    contractMonth = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    scheduleDatetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    settlementPrice = table.Column<decimal>(type: "decimal(15,5)", nullable: true),
                    triggered = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    triggeredDatetime = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // There is one settlement rule per symbol root and contract month. As with
                    // roll rules, symbolRoot is not tied to instrument.
                    table.PrimaryKey("PK_contractSettlementRule", x => new { x.symbolRoot, x.contractMonth });
                });

            migrationBuilder.CreateTable(
                name: "eventLog",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    eventName = table.Column<string>(type: "nvarchar(29)", maxLength: 29, nullable: false),
                    eventLevel = table.Column<string>(type: "nvarchar(7)", maxLength: 7, nullable: false),
                    source = table.Column<string>(type: "nvarchar(64)", maxLength: 64, nullable: false),
                    description = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: false),
                    userAccount = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    datetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    ipAddress = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    requestId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    data = table.Column<string>(type: "nvarchar(300)", maxLength: 300, nullable: false)
                },
                constraints: table =>
                {
                    // userAccount is not a foreign key to user, so event rows survive a user's
                    // deletion. Text longer than a column's length fails the insert; ipAddress,
                    // for example, takes at most 20 characters.
                    table.PrimaryKey("PK_eventLog", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "marketHours",
                columns: table => new
                {
                    name = table.Column<string>(type: "nvarchar(64)", maxLength: 64, nullable: false),
                    timezone = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    tradingSessions = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table =>
                {
                    // The name is the key that instrument.marketHoursName points at, so renaming a
                    // market-hours row means changing every instrument that uses it.
                    table.PrimaryKey("PK_marketHours", x => x.name);
                });

            migrationBuilder.CreateTable(
                name: "user",
                columns: table => new
                {
                    account = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    enableLogin = table.Column<bool>(type: "bit", nullable: false, defaultValue: true),
                    enableUpload = table.Column<bool>(type: "bit", nullable: false, defaultValue: true),
                    name = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    password = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    ReadableStrategies = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    role = table.Column<string>(type: "nvarchar(14)", maxLength: 14, nullable: false)
                },
                constraints: table =>
                {
                    // account is nvarchar(128), the same length as strategy.userAccount and
                    // eventLog.userAccount, which hold the same values. The true defaults for
                    // enableLogin and enableUpload apply only when an INSERT leaves those columns
                    // out.
                    table.PrimaryKey("PK_user", x => x.account);
                });

            migrationBuilder.CreateTable(
                name: "instrument",
                columns: table => new
                {
                    symbolRoot = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    displayName = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    exchange = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    currency = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: false),
                    priceTick = table.Column<decimal>(type: "decimal(12, 5)", nullable: false, defaultValue: 1m),
                    bigPointValue = table.Column<decimal>(type: "decimal(10, 3)", nullable: false, defaultValue: 1m),
                    margin = table.Column<decimal>(type: "decimal(15, 3)", nullable: false),
                    numOfDisplayContracts = table.Column<int>(type: "int", nullable: false),
                    slippagePoint = table.Column<decimal>(type: "decimal(6, 3)", nullable: false),
                    commission = table.Column<decimal>(type: "decimal(15, 5)", nullable: false),
                    initialCapital = table.Column<decimal>(type: "decimal(15, 3)", nullable: false),
                    currentContractMonth = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    availableContracts = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    enableTrading = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    enableDisplay = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    marketHoursName = table.Column<string>(type: "nvarchar(64)", nullable: false),
                    updatedDatetime = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_instrument", x => x.symbolRoot);
                    // Restrict means a market-hours row cannot be deleted while any instrument
                    // still names it.
                    table.ForeignKey(
                        name: "FK_instrument_marketHours_marketHoursName",
                        column: x => x.marketHoursName,
                        principalTable: "marketHours",
                        principalColumn: "name",
                        onDelete: ReferentialAction.Restrict);
                });

            // strategy.Id keeps the property name as its column name ("Id"); strategySignal's
            // foreign key in the StrategySignal migration points at it.
            migrationBuilder.CreateTable(
                name: "strategy",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    name = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    displayName = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    barType = table.Column<string>(type: "nvarchar(7)", maxLength: 7, nullable: false),
                    barInterval = table.Column<int>(type: "int", nullable: false),
                    symbolRoot = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    currency = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: false),
                    maxPosition = table.Column<int>(type: "int", nullable: false),
                    tradingSymbolRoots = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    initialCapital = table.Column<decimal>(type: "decimal(15, 3)", nullable: false),
                    description = table.Column<string>(type: "nvarchar(3000)", maxLength: 3000, nullable: false),
                    enableTrading = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    enableSubscription = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    enableUpload = table.Column<bool>(type: "bit", nullable: false, defaultValue: true),
                    enableContractRoll = table.Column<bool>(type: "bit", nullable: false, defaultValue: true),
                    userAccount = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    updatedDatetime = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    // Id is an identity starting at 1 and stepping by 1. The database assigns it,
                    // so inserts must not supply it.
                    table.PrimaryKey("PK_strategy", x => x.Id);
                    // Restrict means an instrument cannot be deleted while any strategy still
                    // trades its symbolRoot.
                    table.ForeignKey(
                        name: "FK_strategy_instrument_symbolRoot",
                        column: x => x.symbolRoot,
                        principalTable: "instrument",
                        principalColumn: "symbolRoot",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a user deletes that user's strategies, and through the cascades
                    // below their orders, internal orders, performance rows, portfolio rows,
                    // position logs and tags. Because transaction uses NoAction, the whole delete
                    // fails if any of those strategies has a transaction.
                    table.ForeignKey(
                        name: "FK_strategy_user_userAccount",
                        column: x => x.userAccount,
                        principalTable: "user",
                        principalColumn: "account",
                        onDelete: ReferentialAction.Cascade);
                });

            // price is decimal(15,7): 7 digits after the point and at most 8 before it, so values
            // up to 99999999.9999999 fit.
            migrationBuilder.CreateTable(
                name: "internalOrder",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    strategyId = table.Column<int>(type: "int", nullable: false),
                    price = table.Column<decimal>(type: "decimal(15,7)", nullable: false),
                    qty = table.Column<int>(type: "int", nullable: false),
                    bs = table.Column<string>(type: "nvarchar(1)", maxLength: 1, nullable: false),
                    symbol = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    orderType = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    timeInForce = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: false),
                    positionType = table.Column<string>(type: "nvarchar(1)", maxLength: 1, nullable: false),
                    status = table.Column<string>(type: "nvarchar(24)", maxLength: 24, nullable: true),
                    createdDatetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    dealedDatetime = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // id is a bigint identity, so it is assigned by the database.
                    table.PrimaryKey("PK_internalOrder", x => x.id);
                    table.ForeignKey(
                        name: "FK_internalOrder_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // order, user and transaction are reserved words in SQL Server. The migration builder
            // quotes them, but hand-written SQL must write them as [order], [user] and
            // [transaction].
            migrationBuilder.CreateTable(
                name: "order",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    strategyId = table.Column<int>(type: "int", nullable: false),
                    price = table.Column<decimal>(type: "decimal(15,7)", nullable: false),
                    qty = table.Column<int>(type: "int", nullable: false),
                    bs = table.Column<string>(type: "nvarchar(1)", maxLength: 1, nullable: false),
                    symbol = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    orderType = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    timeInForce = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: false),
                    positionType = table.Column<string>(type: "nvarchar(1)", maxLength: 1, nullable: false),
                    status = table.Column<string>(type: "nvarchar(24)", maxLength: 24, nullable: true),
                    createdDatetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    dealedDatetime = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_order", x => x.id);
                    // Deleting a strategy removes its orders with it.
                    table.ForeignKey(
                        name: "FK_order_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "performanceOverview",
                columns: table => new
                {
                    strategyId = table.Column<int>(type: "int", nullable: false),
                    period = table.Column<string>(type: "nvarchar(11)", maxLength: 11, nullable: false),
                    totalPnl = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    avgPnl = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    numOfTrades = table.Column<int>(type: "int", nullable: false),
                    numOfWinTrades = table.Column<int>(type: "int", nullable: false),
                    numOfLossTrades = table.Column<int>(type: "int", nullable: false),
                    returnOnInvestment = table.Column<decimal>(type: "decimal(12,3)", nullable: false),
                    profitFactor = table.Column<decimal>(type: "decimal(10,3)", nullable: false),
                    maxTotalProfit = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxTotalProfitDatetime = table.Column<DateTime>(type: "datetime2", nullable: true),
                    maxTotalLoss = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxTotalLossDatetime = table.Column<DateTime>(type: "datetime2", nullable: true),
                    maxSingleTradeProfit = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxSingleTradeLoss = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxDrawdown = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxDrawdownRatio = table.Column<decimal>(type: "decimal(12,3)", nullable: false),
                    drawdown = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    avgWin = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    avgLoss = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    winRate = table.Column<decimal>(type: "decimal(6,3)", nullable: false),
                    maxConsecutiveWinTrades = table.Column<int>(type: "int", nullable: false),
                    maxConsecutiveLossTrades = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // There is one overview row per strategy and period, and period is at most 11
                    // characters. decimal(20,5) leaves 15 digits before the point for the money
                    // totals.
                    table.PrimaryKey("PK_performanceOverview", x => new { x.strategyId, x.period });
                    table.ForeignKey(
                        name: "FK_performanceOverview_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "portfolio",
                columns: table => new
                {
                    strategyId = table.Column<int>(type: "int", nullable: false),
                    datetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    dailyNetPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    dailyRealizedPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    dailyUnRealizedPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    netPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    realizedPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    unRealizedPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false)
                },
                constraints: table =>
                {
                    // There is one portfolio row per strategy per datetime; a second snapshot at
                    // exactly the same datetime2 value is rejected.
                    table.PrimaryKey("PK_portfolio", x => new { x.strategyId, x.datetime });
                    table.ForeignKey(
                        name: "FK_portfolio_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "positionChangeLog",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    datetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    archived = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    strategyId = table.Column<int>(type: "int", nullable: false),
                    symbol = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    currentPosition = table.Column<int>(type: "int", nullable: false),
                    previousPosition = table.Column<int>(type: "int", nullable: false),
                    previousLogId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    price = table.Column<decimal>(type: "decimal(15, 7)", nullable: false)
                },
                constraints: table =>
                {
                    // previousLogId has no foreign key, so it is not checked against an existing
                    // log row.
                    table.PrimaryKey("PK_positionChangeLog", x => x.id);
                    table.ForeignKey(
                        name: "FK_positionChangeLog_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A strategyTag row holds only the pair of strategy and tag; there is no separate tag
            // table.
            migrationBuilder.CreateTable(
                name: "strategyTag",
                columns: table => new
                {
                    strategyId = table.Column<int>(type: "int", nullable: false),
                    tagName = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows each tag name once per strategy.
                    table.PrimaryKey("PK_strategyTag", x => new { x.strategyId, x.tagName });
                    table.ForeignKey(
                        name: "FK_strategyTag_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // NoAction (not Cascade) towards strategy, as in the model: it also keeps SQL Server
            // from rejecting the schema for multiple cascade paths.
            migrationBuilder.CreateTable(
                name: "transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    strategyId = table.Column<int>(type: "int", nullable: false),
                    symbol = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    datetime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    price = table.Column<decimal>(type: "decimal(15,7)", nullable: false),
                    qty = table.Column<int>(type: "int", nullable: false),
                    bs = table.Column<string>(type: "nvarchar(1)", maxLength: 1, nullable: false),
                    positionType = table.Column<string>(type: "nvarchar(1)", maxLength: 1, nullable: false),
                    commission = table.Column<decimal>(type: "decimal(15, 5)", nullable: false),
                    tax = table.Column<decimal>(type: "decimal(15, 5)", nullable: false),
                    simulated = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    archivedGroupId = table.Column<int>(type: "int", nullable: false, defaultValue: -1),
                    internalOrderId = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // archivedGroupId defaults to -1 and simulated to false when an INSERT leaves
                    // them out. internalOrderId is not a foreign key, so it can name an internal
                    // order that has since been deleted.
                    table.PrimaryKey("PK_transaction", x => x.id);
                    table.ForeignKey(
                        name: "FK_transaction_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction);
                });

            // No unique index below needs a filter: all their columns are NOT NULL.
            migrationBuilder.CreateIndex(
                name: "IX_instrument_marketHoursName",
                table: "instrument",
                column: "marketHoursName");

            // The foreign-key columns each get their own index, which supports joins and the
            // cascading deletes from strategy.
            migrationBuilder.CreateIndex(
                name: "IX_internalOrder_strategyId",
                table: "internalOrder",
                column: "strategyId");

            migrationBuilder.CreateIndex(
                name: "IX_order_strategyId",
                table: "order",
                column: "strategyId");

            // For a given strategy and symbol, each log can have at most one successor. The
            // position history therefore forms a single chain: a second insert naming the same
            // previous log is rejected.
            migrationBuilder.CreateIndex(
                name: "IX_positionChangeLog_previousLogId_strategyId_symbol",
                table: "positionChangeLog",
                columns: new[] { "previousLogId", "strategyId", "symbol" },
                unique: true);

            // This index is needed on its own because the unique index above leads with
            // previousLogId and cannot serve lookups by strategyId alone.
            migrationBuilder.CreateIndex(
                name: "IX_positionChangeLog_strategyId",
                table: "positionChangeLog",
                column: "strategyId");

            // A strategy name is unique per user: two users may each have a strategy of the same
            // name, but one user may not have two.
            migrationBuilder.CreateIndex(
                name: "IX_strategy_name_userAccount",
                table: "strategy",
                columns: new[] { "name", "userAccount" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_strategy_symbolRoot",
                table: "strategy",
                column: "symbolRoot");

            // This index is kept because the unique index above leads with name and does not help
            // lookups or cascades by userAccount.
            migrationBuilder.CreateIndex(
                name: "IX_strategy_userAccount",
                table: "strategy",
                column: "userAccount");

            // This index supports lookups by strategy and the NoAction check that runs when a
            // strategy is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_transaction_strategyId",
                table: "transaction",
                column: "strategyId");
        }
    }
}
