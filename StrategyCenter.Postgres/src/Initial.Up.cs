/*
 * Builds the initial PostgreSQL schema through EF Core's MigrationBuilder: fifteen tables with
 * their primary keys, then nine secondary indexes. The first six tables have no foreign keys, so
 * they can be created first. These are auditLog, contractRollRule, contractSettlementRule,
 * eventLog, marketHours and user. Next come instrument, which references marketHours, and
 * strategy, which references instrument and user. Every remaining table hangs off strategy.Id. The
 * table order is a dependency order, and a referencing table must not be moved above the table it
 * points to. The indexes come after all tables, since each one names a table and columns that must
 * already exist.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace StrategyCenter.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The uuid key has no database default, so each insert must supply the id. Values
            // longer than a varchar limit are rejected by PostgreSQL rather than truncated, so
            // action accepts at most 6 characters and tableName at most 64.
            migrationBuilder.CreateTable(
                name: "auditLog",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    tableName = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    recordId = table.Column<string>(type: "character varying(300)", maxLength: 300, nullable: false),
                    action = table.Column<string>(type: "character varying(6)", maxLength: 6, nullable: false),
                    oldValue = table.Column<string>(type: "text", nullable: false),
                    newValue = table.Column<string>(type: "text", nullable: false),
                    datetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    // A single-column key on id; nothing else in the audit table is unique, so the
                    // same record and action may be logged any number of times.
                    table.PrimaryKey("PK_auditLog", x => x.id);
                });

            // settlementPrice and nextContractPrice may both be null, so a rule can be stored
            // before either contract price is known.
            migrationBuilder.CreateTable(
                name: "contractRollRule",
                columns: table => new
                {
                    symbolRoot = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    previousContractMonth = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    nextContractMonth = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    settlementPrice = table.Column<decimal>(type: "decimal(15,5)", nullable: true),
                    nextContractPrice = table.Column<decimal>(type: "decimal(15,5)", nullable: true),
                    scheduleDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    triggered = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    triggeredDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key allows one roll rule per symbol root and outgoing month. A
                    // second rule for the same root and previousContractMonth violates this key,
                    // even if its nextContractMonth differs. symbolRoot is not a foreign key, so
                    // the database does not check it against instrument.
                    table.PrimaryKey("PK_contractRollRule", x => new { x.symbolRoot, x.previousContractMonth });
                });

            // Same shape as the roll rule, but keyed on a single contract month. triggered
            // defaults to false and triggeredDatetime may stay null. settlementPrice is
            // decimal(15,5): up to 10 integer digits and 5 fractional, so 12345.678901 is stored
            // rounded to 12345.67890.
            migrationBuilder.CreateTable(
                name: "contractSettlementRule",
                columns: table => new
                {
                    symbolRoot = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    contractMonth = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    scheduleDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    settlementPrice = table.Column<decimal>(type: "decimal(15,5)", nullable: true),
                    triggered = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    triggeredDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // One settlement rule per symbol root and contract month. symbolRoot is not a
                    // foreign key, so a rule can exist for a root that has no instrument row.
                    table.PrimaryKey("PK_contractSettlementRule", x => new { x.symbolRoot, x.contractMonth });
                });

            // Event rows are keyed by a client-supplied uuid. requestId is a required uuid but is
            // not unique, so many events can share one request. eventName is capped at 29
            // characters, eventLevel at 7 and data at 300, and PostgreSQL rejects longer values.
            migrationBuilder.CreateTable(
                name: "eventLog",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    eventName = table.Column<string>(type: "character varying(29)", maxLength: 29, nullable: false),
                    eventLevel = table.Column<string>(type: "character varying(7)", maxLength: 7, nullable: false),
                    source = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    description = table.Column<string>(type: "character varying(500)", maxLength: 500, nullable: false),
                    userAccount = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    datetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    ipAddress = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: false),
                    requestId = table.Column<Guid>(type: "uuid", nullable: false),
                    data = table.Column<string>(type: "character varying(300)", maxLength: 300, nullable: false)
                },
                constraints: table =>
                {
                    // The only uniqueness on eventLog is the id; no index is created on datetime,
                    // requestId or userAccount.
                    table.PrimaryKey("PK_eventLog", x => x.id);
                });

            // marketHours is the principal table for instrument.marketHoursName, so it has to be
            // created before instrument. tradingSessions is unbounded text.
            migrationBuilder.CreateTable(
                name: "marketHours",
                columns: table => new
                {
                    name = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    timezone = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: false),
                    tradingSessions = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // The name string is the key and the target of the instrument foreign key.
                    // Because that key is declared Restrict, a marketHours row cannot be deleted
                    // while any instrument still names it.
                    table.PrimaryKey("PK_marketHours", x => x.name);
                });

            // The account string is the key, limited to 128 characters. Login and upload are
            // enabled by default. ReadableStrategies is unbounded text, while role is limited to
            // 14 characters.
            migrationBuilder.CreateTable(
                name: "user",
                columns: table => new
                {
                    account = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    enableLogin = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                    enableUpload = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                    name = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    password = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    ReadableStrategies = table.Column<string>(type: "text", nullable: false),
                    role = table.Column<string>(type: "character varying(14)", maxLength: 14, nullable: false)
                },
                constraints: table =>
                {
                    // user.account is the principal column for strategy.userAccount. The foreign
                    // key is declared Cascade, so deleting a user row also tries to delete that
                    // user's strategies.
                    table.PrimaryKey("PK_user", x => x.account);
                });

            // Instruments are keyed by symbolRoot and must name an existing marketHours row.
            // priceTick and bigPointValue default to 1 when an insert omits them. priceTick is
            // decimal(12,5), which allows 7 integer digits, and bigPointValue is decimal(10,3).
            // currentContractMonth is the only nullable column here, and availableContracts is
            // required text.
            migrationBuilder.CreateTable(
                name: "instrument",
                columns: table => new
                {
                    symbolRoot = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    displayName = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    exchange = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    currency = table.Column<string>(type: "character varying(3)", maxLength: 3, nullable: false),
                    priceTick = table.Column<decimal>(type: "decimal(12, 5)", nullable: false, defaultValue: 1m),
                    bigPointValue = table.Column<decimal>(type: "decimal(10, 3)", nullable: false, defaultValue: 1m),
                    margin = table.Column<decimal>(type: "decimal(15, 3)", nullable: false),
                    numOfDisplayContracts = table.Column<int>(type: "integer", nullable: false),
                    slippagePoint = table.Column<decimal>(type: "decimal(6, 3)", nullable: false),
                    commission = table.Column<decimal>(type: "decimal(15, 5)", nullable: false),
                    initialCapital = table.Column<decimal>(type: "decimal(15, 3)", nullable: false),
                    currentContractMonth = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: true),
                    availableContracts = table.Column<string>(type: "text", nullable: false),
                    enableTrading = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    enableDisplay = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    marketHoursName = table.Column<string>(type: "character varying(64)", nullable: false),
                    updatedDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    // symbolRoot is the principal column for strategy.symbolRoot. It is not
                    // referenced by either contract rule table.
                    table.PrimaryKey("PK_instrument", x => x.symbolRoot);
                    // Restrict makes PostgreSQL reject deleting or re-keying a marketHours row
                    // that an instrument still points to. The instrument has to be re-pointed or
                    // removed first.
                    table.ForeignKey(
                        name: "FK_instrument_marketHours_marketHoursName",
                        column: x => x.marketHoursName,
                        principalTable: "marketHours",
                        principalColumn: "name",
                        onDelete: ReferentialAction.Restrict);
                });

            // Id is an identity column generated by default. PostgreSQL fills it from its own
            // sequence when an insert omits it, and still accepts an explicit value.
            // tradingSymbolRoots is free text with no foreign key. Only the single symbolRoot
            // column is checked against instrument. enableUpload and enableContractRoll default to
            // true, while enableTrading and enableSubscription default to false.
            migrationBuilder.CreateTable(
                name: "strategy",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    displayName = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    barType = table.Column<string>(type: "character varying(7)", maxLength: 7, nullable: false),
                    barInterval = table.Column<int>(type: "integer", nullable: false),
                    symbolRoot = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    currency = table.Column<string>(type: "character varying(3)", maxLength: 3, nullable: false),
                    maxPosition = table.Column<int>(type: "integer", nullable: false),
                    tradingSymbolRoots = table.Column<string>(type: "text", nullable: false),
                    initialCapital = table.Column<decimal>(type: "decimal(15, 3)", nullable: false),
                    description = table.Column<string>(type: "character varying(3000)", maxLength: 3000, nullable: false),
                    enableTrading = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    enableSubscription = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    enableUpload = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                    enableContractRoll = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                    userAccount = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    updatedDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    // The integer Id is the parent key for all seven strategy child tables created
                    // below.
                    table.PrimaryKey("PK_strategy", x => x.Id);
                    // Restrict blocks deleting an instrument while any strategy still uses its
                    // symbolRoot.
                    table.ForeignKey(
                        name: "FK_strategy_instrument_symbolRoot",
                        column: x => x.symbolRoot,
                        principalTable: "instrument",
                        principalColumn: "symbolRoot",
                        onDelete: ReferentialAction.Restrict);
                    // Cascade removes a user's strategies when the user is deleted. Those deletes
                    // in turn cascade to strategy children declared Cascade. Transactions are
                    // declared NoAction, so a user whose strategies still have transaction rows
                    // cannot be deleted until those rows are gone.
                    table.ForeignKey(
                        name: "FK_strategy_user_userAccount",
                        column: x => x.userAccount,
                        principalTable: "user",
                        principalColumn: "account",
                        onDelete: ReferentialAction.Cascade);
                });

            // Same column layout as order, but with its own identity sequence, so ids in the two
            // tables are independent and can collide. price is decimal(15,7), which allows 8
            // integer digits and 7 fractional. bs and positionType each hold a single character,
            // and status is the only nullable text here.
            migrationBuilder.CreateTable(
                name: "internalOrder",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    strategyId = table.Column<int>(type: "integer", nullable: false),
                    price = table.Column<decimal>(type: "decimal(15,7)", nullable: false),
                    qty = table.Column<int>(type: "integer", nullable: false),
                    bs = table.Column<string>(type: "character varying(1)", maxLength: 1, nullable: false),
                    symbol = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    orderType = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    timeInForce = table.Column<string>(type: "character varying(3)", maxLength: 3, nullable: false),
                    positionType = table.Column<string>(type: "character varying(1)", maxLength: 1, nullable: false),
                    status = table.Column<string>(type: "character varying(24)", maxLength: 24, nullable: true),
                    createdDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dealedDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // A bigint identity key, wider than strategy's integer Id.
                    table.PrimaryKey("PK_internalOrder", x => x.id);
                    // Deleting a strategy deletes its internal orders.
                    table.ForeignKey(
                        name: "FK_internalOrder_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Mirrors internalOrder column for column. Rows here are tied to strategy by
            // strategyId in the same way.
            migrationBuilder.CreateTable(
                name: "order",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    strategyId = table.Column<int>(type: "integer", nullable: false),
                    price = table.Column<decimal>(type: "decimal(15,7)", nullable: false),
                    qty = table.Column<int>(type: "integer", nullable: false),
                    bs = table.Column<string>(type: "character varying(1)", maxLength: 1, nullable: false),
                    symbol = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    orderType = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    timeInForce = table.Column<string>(type: "character varying(3)", maxLength: 3, nullable: false),
                    positionType = table.Column<string>(type: "character varying(1)", maxLength: 1, nullable: false),
                    status = table.Column<string>(type: "character varying(24)", maxLength: 24, nullable: true),
                    createdDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dealedDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // A separate bigint identity key from internalOrder's.
                    table.PrimaryKey("PK_order", x => x.id);
                    // Deleting a strategy deletes its orders.
                    table.ForeignKey(
                        name: "FK_order_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Holds one row of aggregate statistics per strategy and period string, with period up
            // to 11 characters. Money totals use decimal(20,5), which allows 15 integer digits.
            // winRate is decimal(6,3), so its largest value is 999.999. Only the two extreme-total
            // timestamps are nullable, and every numeric column is required.
            migrationBuilder.CreateTable(
                name: "performanceOverview",
                columns: table => new
                {
                    strategyId = table.Column<int>(type: "integer", nullable: false),
                    period = table.Column<string>(type: "character varying(11)", maxLength: 11, nullable: false),
                    totalPnl = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    avgPnl = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    numOfTrades = table.Column<int>(type: "integer", nullable: false),
                    numOfWinTrades = table.Column<int>(type: "integer", nullable: false),
                    numOfLossTrades = table.Column<int>(type: "integer", nullable: false),
                    returnOnInvestment = table.Column<decimal>(type: "decimal(12,3)", nullable: false),
                    profitFactor = table.Column<decimal>(type: "decimal(10,3)", nullable: false),
                    maxTotalProfit = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxTotalProfitDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    maxTotalLoss = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxTotalLossDatetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    maxSingleTradeProfit = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxSingleTradeLoss = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxDrawdown = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    maxDrawdownRatio = table.Column<decimal>(type: "decimal(12,3)", nullable: false),
                    drawdown = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    avgWin = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    avgLoss = table.Column<decimal>(type: "decimal(20,5)", nullable: false),
                    winRate = table.Column<decimal>(type: "decimal(6,3)", nullable: false),
                    maxConsecutiveWinTrades = table.Column<int>(type: "integer", nullable: false),
                    maxConsecutiveLossTrades = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key leads with strategyId. Lookups by strategy alone can use
                    // this key, so no separate strategyId index is created for this table.
                    table.PrimaryKey("PK_performanceOverview", x => new { x.strategyId, x.period });
                    // Deleting a strategy deletes its overview rows.
                    table.ForeignKey(
                        name: "FK_performanceOverview_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Stores PnL snapshots per strategy and timestamp. All six PnL figures are
            // decimal(15,5) and required.
            migrationBuilder.CreateTable(
                name: "portfolio",
                columns: table => new
                {
                    strategyId = table.Column<int>(type: "integer", nullable: false),
                    datetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dailyNetPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    dailyRealizedPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    dailyUnRealizedPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    netPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    realizedPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false),
                    unRealizedPnl = table.Column<decimal>(type: "decimal(15,5)", nullable: false)
                },
                constraints: table =>
                {
                    // Each strategy can have only one snapshot per exact timestamp, and a second
                    // insert with the same pair fails. The key also serves strategy-only lookups.
                    table.PrimaryKey("PK_portfolio", x => new { x.strategyId, x.datetime });
                    // Deleting a strategy deletes its portfolio snapshots.
                    table.ForeignKey(
                        name: "FK_portfolio_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row records a position move for one strategy and symbol. previousLogId is a
            // required uuid and is not a foreign key, so PostgreSQL does not check that the
            // referenced row exists. archived defaults to false. price is decimal(15,7).
            migrationBuilder.CreateTable(
                name: "positionChangeLog",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    datetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    archived = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    strategyId = table.Column<int>(type: "integer", nullable: false),
                    symbol = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    currentPosition = table.Column<int>(type: "integer", nullable: false),
                    previousPosition = table.Column<int>(type: "integer", nullable: false),
                    previousLogId = table.Column<Guid>(type: "uuid", nullable: false),
                    price = table.Column<decimal>(type: "decimal(15, 7)", nullable: false)
                },
                constraints: table =>
                {
                    // The key is a client-supplied uuid; the table has no generated key.
                    table.PrimaryKey("PK_positionChangeLog", x => x.id);
                    // Deleting a strategy deletes its position change rows.
                    table.ForeignKey(
                        name: "FK_positionChangeLog_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Tags are bare strings of up to 128 characters with no separate tag table. Each row
            // pairs a strategy with one tag name.
            migrationBuilder.CreateTable(
                name: "strategyTag",
                columns: table => new
                {
                    strategyId = table.Column<int>(type: "integer", nullable: false),
                    tagName = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets a strategy carry a given tag name only once. Because
                    // it leads with strategyId, no separate strategyId index is needed.
                    table.PrimaryKey("PK_strategyTag", x => new { x.strategyId, x.tagName });
                    // Deleting a strategy deletes its tags.
                    table.ForeignKey(
                        name: "FK_strategyTag_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Transactions have a bigint identity id. internalOrderId is a required bigint but not
            // a foreign key, so it is not checked against internalOrder. simulated defaults to
            // false, and archivedGroupId defaults to -1 when an insert omits it. commission and
            // tax are decimal(15,5).
            migrationBuilder.CreateTable(
                name: "transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    strategyId = table.Column<int>(type: "integer", nullable: false),
                    symbol = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    datetime = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    price = table.Column<decimal>(type: "decimal(15,7)", nullable: false),
                    qty = table.Column<int>(type: "integer", nullable: false),
                    bs = table.Column<string>(type: "character varying(1)", maxLength: 1, nullable: false),
                    positionType = table.Column<string>(type: "character varying(1)", maxLength: 1, nullable: false),
                    commission = table.Column<decimal>(type: "decimal(15, 5)", nullable: false),
                    tax = table.Column<decimal>(type: "decimal(15, 5)", nullable: false),
                    simulated = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    archivedGroupId = table.Column<int>(type: "integer", nullable: false, defaultValue: -1),
                    internalOrderId = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // A single bigint key; transactions have no composite uniqueness.
                    table.PrimaryKey("PK_transaction", x => x.id);
                    // Unlike every other strategy child, this key is NoAction. Deleting a strategy
                    // that still has transactions raises an error at the end of the statement
                    // instead of removing them, which also stops a user delete that cascades into
                    // such a strategy.
                    table.ForeignKey(
                        name: "FK_transaction_strategy_strategyId",
                        column: x => x.strategyId,
                        principalTable: "strategy",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction);
                });

            // PostgreSQL does not index foreign key columns on its own. This index speeds joins on
            // marketHoursName and the Restrict check when a marketHours row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_instrument_marketHoursName",
                table: "instrument",
                column: "marketHoursName");

            // Supports lookups of internal orders by strategy and the cascade delete from
            // strategy.
            migrationBuilder.CreateIndex(
                name: "IX_internalOrder_strategyId",
                table: "internalOrder",
                column: "strategyId");

            // Supports lookups of orders by strategy and the cascade delete from strategy.
            migrationBuilder.CreateIndex(
                name: "IX_order_strategyId",
                table: "order",
                column: "strategyId");

            // A unique index over previousLogId, strategyId and symbol. For any one strategy and
            // symbol, a given previousLogId can appear in at most one row, so two change entries
            // cannot both follow the same predecessor. A second insert repeating all three values
            // fails.
            migrationBuilder.CreateIndex(
                name: "IX_positionChangeLog_previousLogId_strategyId_symbol",
                table: "positionChangeLog",
                columns: new[] { "previousLogId", "strategyId", "symbol" },
                unique: true);

            // A separate strategyId index is needed because the unique index above leads with
            // previousLogId, so it does not help lookups by strategy alone.
            migrationBuilder.CreateIndex(
                name: "IX_positionChangeLog_strategyId",
                table: "positionChangeLog",
                column: "strategyId");

            // Strategy names are unique per user, not globally. The pair (name A, user X) can
            // coexist with (name A, user Y), but a second (name A, user X) insert fails.
            migrationBuilder.CreateIndex(
                name: "IX_strategy_name_userAccount",
                table: "strategy",
                columns: new[] { "name", "userAccount" },
                unique: true);

            // Supports the Restrict check when an instrument is deleted and lookups of strategies
            // by symbolRoot.
            migrationBuilder.CreateIndex(
                name: "IX_strategy_symbolRoot",
                table: "strategy",
                column: "symbolRoot");

            // The unique index leads with name, so lookups and cascade deletes by userAccount
            // alone rely on this separate index.
            migrationBuilder.CreateIndex(
                name: "IX_strategy_userAccount",
                table: "strategy",
                column: "userAccount");

            // Speeds the NoAction check PostgreSQL runs when a strategy is deleted, along with
            // lookups of transactions by strategy.
            migrationBuilder.CreateIndex(
                name: "IX_transaction_strategyId",
                table: "transaction",
                column: "strategyId");
        }
    }
}
