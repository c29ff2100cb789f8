/*
 * Renames the contractRollRule table's settlementPrice column to previousContractPrice, and
 * records the full relational model that the schema should match once that rename is applied. Up
 * and Down are exact inverses, so applying and then reverting the migration leaves the column as
 * it was, with its stored values intact. BuildTargetModel is never run against the database. EF
 * Core migrations reads it as the snapshot of entity types, columns, keys, indexes and
 * relationships after Up. It builds that model in three passes over the same entity names: scalar
 * properties, keys and tables first, then foreign keys, then the inverse navigations.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace StrategyCenter.SQLServer.Migrations
{
    /// <summary>
    /// DbContext ties this migration to SqlDbContext, so only migration runs for that context pick
    /// it up. The Migration ID is what EF Core writes to its history table once Up succeeds.
    /// Migrations are applied in ID order, so this one runs after every migration with a smaller
    /// ID.
    /// </summary>
    [DbContext(typeof(SqlDbContext))]
    [Migration("20240819081748_RenameContractRollRuleColumn")]
    public class RenameContractRollRuleColumn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // RenameColumn changes only the column's name, so existing prices stay in place. On
            // SQL Server it is issued as an sp_rename call, not as a drop and re-add. Only
            // contractRollRule is affected; contractSettlementRule keeps its own settlementPrice
            // column. Any SQL or mapping that still uses the old name on this table stops working
            // once Up has run.
            migrationBuilder.RenameColumn(name: "settlementPrice", table: "contractRollRule", newName: "previousContractPrice");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Swaps the two names back, so Down after Up restores settlementPrice and keeps the
            // stored values. Down has to stay the exact inverse of Up. If the two drift apart,
            // reverting leaves a column name that the earlier migration's model does not expect.
            migrationBuilder.RenameColumn(name: "previousContractPrice", table: "contractRollRule", newName: "settlementPrice");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // ProductVersion records which EF Core build produced this model. MaxIdentifierLength
            // 128 matches SQL Server's identifier limit, so any generated key, index or constraint
            // name longer than 128 characters is shortened to fit.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.7")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets the model-wide identity default to seed 1 and increment 1. The first row
            // inserted into each identity table below gets 1, the next gets 2, and so on. The
            // per-property UseIdentityColumn calls further down inherit these numbers.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // Entity types are named by string rather than by CLR type. This lets the snapshot
            // describe the schema without binding to the domain classes, so it still compiles if
            // those classes change. Each later Entity call with the same string adds to the same
            // entity type.
            modelBuilder.Entity("StrategyCenter.Core.Domain.AuditLogEntity", b =>
                {
                    // No value generation is declared on this Guid key, so each audit row must
                    // have its Id assigned before it is saved.
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("id");

                    // IsRequired together with nvarchar(6) makes the column NOT NULL and caps it
                    // at six characters. A seven-character value is rejected by SQL Server with a
                    // truncation error rather than being silently cut.
                    b.Property<string>("Action")
                        .IsRequired()
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)")
                        .HasColumnName("action");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("datetime");

                    // NewValue and OldValue are both NOT NULL but have no length limit. An empty
                    // string is therefore accepted while null is rejected, so a missing old or new
                    // value must be stored as some non-null string.
                    b.Property<string>("NewValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("newValue");

                    b.Property<string>("OldValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("oldValue");

                    // RecordId is a string of up to 300 characters rather than a typed key. Values
                    // from tables with different key types can share this one column.
                    b.Property<string>("RecordId")
                        .IsRequired()
                        .HasMaxLength(300)
                        .HasColumnType("nvarchar(300)")
                        .HasColumnName("recordId");

                    // The 64-character cap on TableName matches the nvarchar(64) used for
                    // marketHours names and strategy source fields elsewhere in this model.
                    b.Property<string>("TableName")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("nvarchar(64)")
                        .HasColumnName("tableName");

                    // A single-column key on the Guid; duplicate Ids are rejected at insert time.
                    b.HasKey("Id");

                    b.ToTable("auditLog", (string)null);
                });

            // Roll rules use a composite key of symbol root plus previous contract month. Each
            // root can hold one rule per month being rolled out of, and inserting a second rule
            // for the same pair fails.
            modelBuilder.Entity("StrategyCenter.Core.Domain.ContractRollRuleEntity", b =>
                {
                    // SymbolRoot and PreviousContractMonth are not marked IsRequired. Because both
                    // are primary-key parts, they are NOT NULL in the table regardless.
                    b.Property<string>("SymbolRoot")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbolRoot");

                    b.Property<string>("PreviousContractMonth")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("previousContractMonth");

                    // NextContractMonth is required even though it is not part of the key, so
                    // every rule has to name the month it rolls into.
                    b.Property<string>("NextContractMonth")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("nextContractMonth");

                    // Both contract prices are nullable, so a rule can exist before either price
                    // is known. decimal(15,5) keeps five decimal places and ten integer digits:
                    // 1234567890.12345 fits, while 12345678901 overflows.
                    b.Property<decimal?>("NextContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("nextContractPrice");

                    // This is the property whose column Up renames. The mapping already uses
                    // previousContractPrice, which keeps this model in step with the renamed
                    // table.
                    b.Property<decimal?>("PreviousContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("previousContractPrice");

                    b.Property<DateTime>("ScheduleDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("scheduleDatetime");

                    // ValueGeneratedOnAdd with a store default means EF Core leaves the column out
                    // of an INSERT while the property still holds its CLR default. Here that
                    // default and the store default are both false, so a new rule starts
                    // untriggered either way.
                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("triggered");

                    // TriggeredDatetime is nullable, so an untriggered rule carries no trigger
                    // time.
                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("triggeredDatetime");

                    // Key order is SymbolRoot first, then PreviousContractMonth. Lookups by symbol
                    // root alone can use the clustered key.
                    b.HasKey("SymbolRoot", "PreviousContractMonth");

                    b.ToTable("contractRollRule", (string)null);
                });

            // Settlement rules have the same shape as roll rules. They are keyed by symbol root
            // and contract month, and they have their own schedule and trigger columns.
            modelBuilder.Entity("StrategyCenter.Core.Domain.ContractSettlementRuleEntity", b =>
                {
                    b.Property<string>("SymbolRoot")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbolRoot");

                    b.Property<string>("ContractMonth")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("contractMonth");

                    b.Property<DateTime>("ScheduleDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("scheduleDatetime");

                    // This settlementPrice column belongs to contractSettlementRule and is not
                    // touched by Up or Down.
                    b.Property<decimal?>("SettlementPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("settlementPrice");

                    // Like the roll rule's flag, an insert that leaves Triggered as false omits
                    // the column, and the store default false is applied.
                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("triggered");

                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("triggeredDatetime");

                    // A second settlement rule for the same symbol root and contract month
                    // violates this key.
                    b.HasKey("SymbolRoot", "ContractMonth");

                    b.ToTable("contractSettlementRule", (string)null);
                });

            // Event log rows also use a Guid key with no value generation, so callers have to set
            // Id themselves.
            modelBuilder.Entity("StrategyCenter.Core.Domain.EventLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("id");

                    // Data is capped at 300 characters and Description at 500. Longer values fail
                    // on insert rather than being truncated.
                    b.Property<string>("Data")
                        .IsRequired()
                        .HasMaxLength(300)
                        .HasColumnType("nvarchar(300)")
                        .HasColumnName("data");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("datetime");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("nvarchar(500)")
                        .HasColumnName("description");

                    // EventLevel and EventName are bounded at 7 and 29 characters. Any new level
                    // or event name longer than these limits needs a schema change first.
                    b.Property<string>("EventLevel")
                        .IsRequired()
                        .HasMaxLength(7)
                        .HasColumnType("nvarchar(7)")
                        .HasColumnName("eventLevel");

                    b.Property<string>("EventName")
                        .IsRequired()
                        .HasMaxLength(29)
                        .HasColumnType("nvarchar(29)")
                        .HasColumnName("eventName");

                    b.Property<string>("IpAddress")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("ipAddress");

                    // RequestId is a non-null Guid with no key or index, so it can only group
                    // events that share a request.
                    b.Property<Guid>("RequestId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("requestId");

                    b.Property<string>("Source")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("nvarchar(64)")
                        .HasColumnName("source");

                    b.Property<string>("UserAccount")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("userAccount");

                    b.HasKey("Id");

                    b.ToTable("eventLog", (string)null);
                });

            // InstrumentEntity's Id property is stored in a column named symbolRoot. The strategy
            // table's SymbolRoot foreign key points at this column.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbolRoot");

                    // AvailableContracts is a required, unbounded text column; its format is
                    // decided by the code that reads and writes it.
                    b.Property<string>("AvailableContracts")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("availableContracts");

                    // The CLR default for decimal is 0, so an instrument inserted with
                    // BigPointValue 0 is stored with the database default 1, while a value such as
                    // 50 is written as given. decimal(10, 3) allows seven integer digits.
                    b.Property<decimal>("BigPointValue")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("decimal(10, 3)")
                        .HasDefaultValue(1m)
                        .HasColumnName("bigPointValue");

                    b.Property<decimal>("Commission")
                        .HasColumnType("decimal(15, 5)")
                        .HasColumnName("commission");

                    b.Property<string>("Currency")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("currency");

                    b.Property<string>("CurrentContractMonth")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("currentContractMonth");

                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("displayName");

                    // EnableDisplay and EnableTrading both default to false in the database, which
                    // matches the CLR default. A new instrument is hidden and not tradable unless
                    // these are set to true.
                    b.Property<bool>("EnableDisplay")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("enableDisplay");

                    b.Property<bool>("EnableTrading")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("enableTrading");

                    b.Property<string>("Exchange")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("exchange");

                    // InitialCapital and Margin allow twelve integer digits and three decimals.
                    b.Property<decimal>("InitialCapital")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("initialCapital");

                    b.Property<decimal>("Margin")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("margin");

                    // MarketHoursName is the required foreign key to marketHours.name. Its
                    // nvarchar(64) matches that key's length.
                    b.Property<string>("MarketHoursName")
                        .IsRequired()
                        .HasColumnType("nvarchar(64)")
                        .HasColumnName("marketHoursName");

                    b.Property<int>("NumOfDisplayContracts")
                        .HasColumnType("int")
                        .HasColumnName("numOfDisplayContracts");

                    // PriceTick behaves like BigPointValue: a 0 on insert is treated as unset and
                    // stored as 1. decimal(12, 5) keeps seven integer digits and five decimals.
                    b.Property<decimal>("PriceTick")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("decimal(12, 5)")
                        .HasDefaultValue(1m)
                        .HasColumnName("priceTick");

                    // decimal(6, 3) caps SlippagePoint at 999.999.
                    b.Property<decimal>("SlippagePoint")
                        .HasColumnType("decimal(6, 3)")
                        .HasColumnName("slippagePoint");

                    b.Property<DateTime>("UpdatedDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("updatedDatetime");

                    b.HasKey("Id");

                    // This index on the foreign key column speeds joins to marketHours and the
                    // reference check run when a marketHours row is deleted.
                    b.HasIndex("MarketHoursName");

                    b.ToTable("instrument", (string)null);
                });

            // Internal orders have their own table and identity sequence, separate from the order
            // table below, even though both carry the same columns.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    // ValueGeneratedOnAdd plus the UseIdentityColumn call below make Id a bigint
                    // IDENTITY. The database assigns the value on insert and EF Core reads it back
                    // into the entity.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Bs and PositionType are single-character codes; any value longer than one
                    // character is rejected.
                    b.Property<string>("Bs")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("nvarchar(1)")
                        .HasColumnName("bs");

                    b.Property<DateTime>("CreatedDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("createdDatetime");

                    // DealedDatetime is nullable, so an order that has not been dealt has no deal
                    // time.
                    b.Property<DateTime?>("DealedDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("dealedDatetime");

                    b.Property<string>("OrderType")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("orderType");

                    b.Property<string>("PositionType")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("nvarchar(1)")
                        .HasColumnName("positionType");

                    // decimal(15,7) keeps seven decimal places and eight integer digits, for
                    // example 12345678.1234567.
                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("int")
                        .HasColumnName("qty");

                    // Status has no IsRequired, so it may be null, and it is capped at 24
                    // characters.
                    b.Property<string>("Status")
                        .HasMaxLength(24)
                        .HasColumnType("nvarchar(24)")
                        .HasColumnName("status");

                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbol");

                    b.Property<string>("TimeInForce")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("timeInForce");

                    b.HasKey("Id");

                    // This index on StrategyId backs the cascade from strategy and queries that
                    // filter orders by strategy.
                    b.HasIndex("StrategyId");

                    b.ToTable("internalOrder", (string)null);
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(64)
                        .HasColumnType("nvarchar(64)")
                        .HasColumnName("name");

                    b.Property<string>("Timezone")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)")
                        .HasColumnName("timezone");

                    b.Property<string>("TradingSessions")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("tradingSessions");

                    b.HasKey("Id");

                    b.ToTable("marketHours", (string)null);
                });

            // OrderEntity mirrors InternalOrderEntity column for column, but it maps to a
            // different table with its own identity values.
            modelBuilder.Entity("StrategyCenter.Core.Domain.OrderEntity", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<string>("Bs")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("nvarchar(1)")
                        .HasColumnName("bs");

                    b.Property<DateTime>("CreatedDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("createdDatetime");

                    b.Property<DateTime?>("DealedDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("dealedDatetime");

                    b.Property<string>("OrderType")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("orderType");

                    b.Property<string>("PositionType")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("nvarchar(1)")
                        .HasColumnName("positionType");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("int")
                        .HasColumnName("qty");

                    b.Property<string>("Status")
                        .HasMaxLength(24)
                        .HasColumnType("nvarchar(24)")
                        .HasColumnName("status");

                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbol");

                    b.Property<string>("TimeInForce")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("timeInForce");

                    b.HasKey("Id");

                    b.HasIndex("StrategyId");

                    // order is a SQL keyword. EF Core brackets identifiers, so the mapping works,
                    // but hand-written SQL must write [order].
                    b.ToTable("order", (string)null);
                });

            // Performance figures use a composite key of strategy and Period, so each strategy has
            // at most one row per period string of up to 11 characters.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<string>("Period")
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)")
                        .HasColumnName("period");

                    b.Property<decimal>("AvgLoss")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("avgLoss");

                    b.Property<decimal>("AvgPnl")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("avgPnl");

                    b.Property<decimal>("AvgWin")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("avgWin");

                    b.Property<decimal>("Drawdown")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("drawdown");

                    b.Property<int>("MaxConsecutiveLossTrades")
                        .HasColumnType("int")
                        .HasColumnName("maxConsecutiveLossTrades");

                    b.Property<int>("MaxConsecutiveWinTrades")
                        .HasColumnType("int")
                        .HasColumnName("maxConsecutiveWinTrades");

                    b.Property<decimal>("MaxDrawdown")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("maxDrawdown");

                    // MaxDrawdownRatio and ReturnOnInvestment use decimal(12,3), which allows nine
                    // integer digits and three decimals.
                    b.Property<decimal>("MaxDrawdownRatio")
                        .HasColumnType("decimal(12,3)")
                        .HasColumnName("maxDrawdownRatio");

                    b.Property<decimal>("MaxSingleTradeLoss")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("maxSingleTradeLoss");

                    b.Property<decimal>("MaxSingleTradeProfit")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("maxSingleTradeProfit");

                    b.Property<decimal>("MaxTotalLoss")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("maxTotalLoss");

                    // The two extreme-value timestamps are nullable, so a row can be stored before
                    // any maximum has been reached.
                    b.Property<DateTime?>("MaxTotalLossDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("maxTotalLossDatetime");

                    b.Property<decimal>("MaxTotalProfit")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("maxTotalProfit");

                    b.Property<DateTime?>("MaxTotalProfitDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("maxTotalProfitDatetime");

                    b.Property<int>("NumOfLossTrades")
                        .HasColumnType("int")
                        .HasColumnName("numOfLossTrades");

                    b.Property<int>("NumOfTrades")
                        .HasColumnType("int")
                        .HasColumnName("numOfTrades");

                    b.Property<int>("NumOfWinTrades")
                        .HasColumnType("int")
                        .HasColumnName("numOfWinTrades");

                    // ProfitFactor uses decimal(10,3), which caps it below 10,000,000.
                    b.Property<decimal>("ProfitFactor")
                        .HasColumnType("decimal(10,3)")
                        .HasColumnName("profitFactor");

                    b.Property<decimal>("ReturnOnInvestment")
                        .HasColumnType("decimal(12,3)")
                        .HasColumnName("returnOnInvestment");

                    b.Property<decimal>("TotalPnl")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("totalPnl");

                    // decimal(6,3) caps WinRate at 999.999.
                    b.Property<decimal>("WinRate")
                        .HasColumnType("decimal(6,3)")
                        .HasColumnName("winRate");

                    b.HasKey("StrategyId", "Period");

                    b.ToTable("performanceOverview", (string)null);
                });

            // Portfolio snapshots are keyed by strategy and Datetime, so a second row for the same
            // strategy at the same instant is rejected.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PortfolioEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("datetime");

                    b.Property<decimal>("DailyNetPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("dailyNetPnl");

                    b.Property<decimal>("DailyRealizedPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("dailyRealizedPnl");

                    // The column names here differ from the property names in letter case
                    // (dailyUnRealizedPnl, unRealizedPnl). Hand-written SQL has to use the column
                    // spelling.
                    b.Property<decimal>("DailyUnrealizedPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("dailyUnRealizedPnl");

                    b.Property<decimal>("NetPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("netPnl");

                    b.Property<decimal>("RealizedPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("realizedPnl");

                    b.Property<decimal>("UnrealizedPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("unRealizedPnl");

                    b.HasKey("StrategyId", "Datetime");

                    b.ToTable("portfolio", (string)null);
                });

            // Position change entries use a Guid key with no value generation, and they are
            // chained through PreviousLogId.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("id");

                    // Archived defaults to false in the database, and an insert that leaves it
                    // false omits the column.
                    b.Property<bool>("Archived")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("archived");

                    b.Property<int>("CurrentPosition")
                        .HasColumnType("int")
                        .HasColumnName("currentPosition");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("datetime");

                    // PreviousLogId is a non-null Guid but is not declared as a foreign key. The
                    // database does not check that it names an existing entry.
                    b.Property<Guid>("PreviousLogId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("previousLogId");

                    b.Property<int>("PreviousPosition")
                        .HasColumnType("int")
                        .HasColumnName("previousPosition");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15, 7)")
                        .HasColumnName("price");

                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbol");

                    b.HasKey("Id");

                    b.HasIndex("StrategyId");

                    // This unique index lets a PreviousLogId appear only once per strategy and
                    // symbol. Each entry can therefore have at most one successor for that pair,
                    // and a second insert with the same three values fails.
                    b.HasIndex("PreviousLogId", "StrategyId", "Symbol")
                        .IsUnique();

                    b.ToTable("positionChangeLog", (string)null);
                });

            // Strategies are owned by a user and tied to an instrument through the SymbolRoot and
            // UserAccount foreign keys declared in the relationship pass below.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    // No HasColumnName is given, so the key column takes the property name Id. It
                    // is an int IDENTITY starting at 1.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<int>("BarInterval")
                        .HasColumnType("int")
                        .HasColumnName("barInterval");

                    b.Property<string>("BarType")
                        .IsRequired()
                        .HasMaxLength(7)
                        .HasColumnType("nvarchar(7)")
                        .HasColumnName("barType");

                    b.Property<string>("Currency")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("currency");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(3000)
                        .HasColumnType("nvarchar(3000)")
                        .HasColumnName("description");

                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("displayName");

                    // EnableContractRoll has a database default of true, while the CLR default for
                    // bool is false. With ValueGeneratedOnAdd, EF Core treats a false on insert as
                    // unset, so the new row gets true.
                    b.Property<bool>("EnableContractRoll")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(true)
                        .HasColumnName("enableContractRoll");

                    // EnableSubscription and EnableTrading default to false, the same as the CLR
                    // default, so omitting them on insert gives false.
                    b.Property<bool>("EnableSubscription")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("enableSubscription");

                    b.Property<bool>("EnableTrading")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("enableTrading");

                    // EnableUpload follows the same pattern as EnableContractRoll. A false on
                    // insert is left to the database default, which is true.
                    b.Property<bool>("EnableUpload")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(true)
                        .HasColumnName("enableUpload");

                    b.Property<decimal>("InitialCapital")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("initialCapital");

                    b.Property<int>("MaxPosition")
                        .HasColumnType("int")
                        .HasColumnName("maxPosition");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("name");

                    // SymbolRoot is the required foreign key to instrument.symbolRoot and is
                    // indexed further down for that join.
                    b.Property<string>("SymbolRoot")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbolRoot");

                    // TradingSymbolRoots is an unbounded text column with no relationship; its
                    // contents are not linked to instrument rows by the database.
                    b.Property<string>("TradingSymbolRoots")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("tradingSymbolRoots");

                    b.Property<DateTime>("UpdatedDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("updatedDatetime");

                    b.Property<string>("UserAccount")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("userAccount");

                    b.HasKey("Id");

                    b.HasIndex("SymbolRoot");

                    b.HasIndex("UserAccount");

                    // With this unique pair, two users may each own a strategy named A, but one
                    // user cannot own two strategies with the same name.
                    b.HasIndex("Name", "UserAccount")
                        .IsUnique();

                    b.ToTable("strategy", (string)null);
                });

            // StrategySignal's Id has no identity. It takes the owning strategy's Id, because the
            // same column serves as both the primary key and the foreign key.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategySignalEntity", b =>
                {
                    b.Property<int>("Id")
                        .HasColumnType("int");

                    b.Property<DateTime>("FileWriteDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("fileWriteDatetime");

                    b.Property<DateTime>("KbarDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("kbarDatetime");

                    b.Property<int>("Position")
                        .HasColumnType("int")
                        .HasColumnName("position");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15, 7)")
                        .HasColumnName("price");

                    b.Property<DateTime>("ServerDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("serverDatetime");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbol");

                    b.HasKey("Id");

                    b.ToTable("strategySignal", (string)null);
                });

            // Tags use the composite key of strategy and tag name, so a strategy can carry each
            // tag only once.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyTagEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<string>("TagName")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("tagName");

                    b.HasKey("StrategyId", "TagName");

                    b.ToTable("strategyTag", (string)null);
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.TransactionEntity", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // ArchivedGroupId defaults to -1 in the database. Since 0 is the CLR default
                    // for int, an insert with 0 is stored as -1, while 3 is stored as 3.
                    b.Property<int>("ArchivedGroupId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasDefaultValue(-1)
                        .HasColumnName("archivedGroupId");

                    b.Property<string>("Bs")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("nvarchar(1)")
                        .HasColumnName("bs");

                    b.Property<decimal>("Commission")
                        .HasColumnType("decimal(15, 5)")
                        .HasColumnName("commission");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("datetime");

                    // InternalOrderId is a non-null bigint with no declared foreign key, so the
                    // database does not check it against internalOrder.
                    b.Property<long>("InternalOrderId")
                        .HasColumnType("bigint")
                        .HasColumnName("internalOrderId");

                    b.Property<string>("PositionType")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("nvarchar(1)")
                        .HasColumnName("positionType");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("int")
                        .HasColumnName("qty");

                    // Simulated defaults to false, so transactions count as real unless the flag
                    // is set to true on insert.
                    b.Property<bool>("Simulated")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("simulated");

                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbol");

                    // Commission and Tax keep five decimals and ten integer digits.
                    b.Property<decimal>("Tax")
                        .HasColumnType("decimal(15, 5)")
                        .HasColumnName("tax");

                    b.HasKey("Id");

                    b.HasIndex("StrategyId");

                    // transaction is a SQL keyword as well; EF Core brackets it, and hand-written
                    // SQL must do the same.
                    b.ToTable("transaction", (string)null);
                });

            // UserEntity's Id is stored in the account column. Strategy and event log rows refer
            // to users by this account string.
            modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("account");

                    // EnableLogin and EnableUpload default to true in the database. A false on
                    // insert is treated as unset, so the new user gets true for both.
                    b.Property<bool>("EnableLogin")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(true)
                        .HasColumnName("enableLogin");

                    b.Property<bool>("EnableUpload")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(true)
                        .HasColumnName("enableUpload");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("name");

                    b.Property<string>("Password")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("password");

                    // No HasColumnName is given, so the column is named ReadableStrategies after
                    // the property, unlike the camelCase columns around it.
                    b.Property<string>("ReadableStrategies")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Role values are limited to 14 characters.
                    b.Property<string>("Role")
                        .IsRequired()
                        .HasMaxLength(14)
                        .HasColumnType("nvarchar(14)")
                        .HasColumnName("role");

                    b.HasKey("Id");

                    b.ToTable("user", (string)null);
                });

            // The relationship pass reopens entities declared above. Each foreign key here refers
            // to columns and keys that must already exist in the model.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    // Restrict blocks deleting a marketHours row while any instrument still names
                    // it. IsRequired means every instrument must reference an existing marketHours
                    // row.
                    b.HasOne("StrategyCenter.Core.Domain.MarketHoursEntity", "MarketHours")
                        .WithMany("Instruments")
                        .HasForeignKey("MarketHoursName")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("MarketHours");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    // Cascade means deleting a strategy also deletes its internal orders in the
                    // same statement.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("InternalOrders")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.OrderEntity", b =>
                {
                    // Orders cascade with their strategy in the same way as internal orders.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("Orders")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
                {
                    // Performance rows are removed along with their strategy.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("PerformanceOverviews")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.PortfolioEntity", b =>
                {
                    // Portfolio snapshots are removed along with their strategy.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("Portfolios")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
                {
                    // Position change logs cascade too, so deleting a strategy clears the chain
                    // for every symbol it traded.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("PositionChangeLogs")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    // Restrict keeps an instrument from being deleted while any strategy uses its
                    // symbol root.
                    b.HasOne("StrategyCenter.Core.Domain.InstrumentEntity", "Instrument")
                        .WithMany("Strategies")
                        .HasForeignKey("SymbolRoot")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Cascade from user to strategy means deleting a user deletes their
                    // strategies, and through them their orders, logs and tags. The whole delete
                    // fails if any of those strategies still has transaction or signal rows,
                    // because those relationships use NoAction.
                    b.HasOne("StrategyCenter.Core.Domain.UserEntity", "User")
                        .WithMany("Strategies")
                        .HasForeignKey("UserAccount")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Instrument");

                    b.Navigation("User");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategySignalEntity", b =>
                {
                    // This is a one-to-one relationship on a shared key: the signal's Id is the
                    // strategy's Id. NoAction means a strategy that still has a signal row cannot
                    // be deleted until the signal is removed.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithOne("StrategySignal")
                        .HasForeignKey("StrategyCenter.Core.Domain.StrategySignalEntity", "Id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyTagEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("StrategyTags")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.TransactionEntity", b =>
                {
                    // NoAction keeps transaction rows from disappearing with their strategy.
                    // Deleting a strategy that still has transactions is rejected by the database.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("Transactions")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // The final pass names the collection side of each relationship, so both ends of every
            // foreign key have a navigation in the model.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.Navigation("Strategies");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
                {
                    b.Navigation("Instruments");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    b.Navigation("InternalOrders");

                    b.Navigation("Orders");

                    b.Navigation("PerformanceOverviews");

                    b.Navigation("Portfolios");

                    b.Navigation("PositionChangeLogs");

                    // Marks the signal as a required dependent in the model, so EF Core expects
                    // every strategy to have one. The database cannot enforce this, since the
                    // foreign key lives on the signal table.
                    b.Navigation("StrategySignal")
                        .IsRequired();

                    b.Navigation("StrategyTags");

                    b.Navigation("Transactions");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
                {
                    // The user's Strategies collection is the inverse of the UserAccount foreign
                    // key on strategy.
                    b.Navigation("Strategies");
                });
#pragma warning restore 612, 618
        }
    }
}
