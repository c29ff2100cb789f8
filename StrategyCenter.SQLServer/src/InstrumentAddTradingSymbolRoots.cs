/*
 * Adds a required tradingSymbolRoots text column to the instrument table, removes it again on
 * rollback, and records the whole relational model as it stands once that column exists. EF Core's
 * migrator finds the class through its attributes. It runs Up when the database moves forward past
 * this step and Down when the step is reverted, and it keeps BuildTargetModel as the model state
 * this step leads to. The target model names entity types as strings, so it describes tables,
 * keys, indexes and relationships without loading any domain class. Entity shapes come first, then
 * foreign keys, then the inverse navigations on principal types.
 */
#pragma warning disable MA0009 // Add regex evaluation timeout
namespace StrategyCenter.SQLServer.Migrations;

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using StrategyCenter.Infrastructure.Persistence;

/// <summary>
/// The DbContext attribute ties this migration to SqlDbContext, so only that context's migrator
/// picks it up. The Migration id string fixes its place in the sequence: EF applies migrations in
/// id order and writes the id to its history table once this one has run.
/// </summary>
[DbContext(typeof(SqlDbContext))]
[Migration("20241225192729_InstrumentAddTradingSymbolRoots")]
public class InstrumentAddTradingSymbolRoots : Migration
{
#pragma warning disable AV1553
    /// <summary>
    /// Runs once as the database moves forward past this migration. A NOT NULL column can't be
    /// added to a table that already holds rows unless each row gets a value. The default
    /// constraint therefore fills every existing instrument row with an empty string, so an old
    /// instrument reads back with an empty value rather than null.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Add the new column with a default value to avoid nullability issues
        migrationBuilder.AddColumn<string>(
            name: "tradingSymbolRoots",
            table: "instrument",
            type: "nvarchar(max)",
            nullable: false,
            defaultValue: string.Empty);
    }
#pragma warning restore AV1553

    /// <summary>
    /// Undoes Up by dropping the column. Whatever tradingSymbolRoots held is lost: running Up again
    /// does not bring it back but refills every row with an empty string.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
        => migrationBuilder.DropColumn(
            name: "tradingSymbolRoots",
            table: "instrument");

    /// <summary>
    /// Holds the full model after this migration for EF to keep as this step's end state. A type
    /// may be named in more than one Entity block, and EF merges those blocks. That merge is how
    /// properties and keys, then relationships, then inverse navigations come to be declared in
    /// separate passes below.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // The limit of 128 is SQL Server's maximum identifier length, so EF shortens any longer
        // name it builds for a key, index or constraint to fit.
        modelBuilder
            .HasAnnotation("ProductVersion", "8.0.10")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Makes IDENTITY the strategy for integer keys that are generated on add; the keys below
        // that want it still opt in through their own UseIdentityColumn call.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        modelBuilder.Entity("StrategyCenter.Core.Domain.AuditLogEntity", b =>
        {
            // The Guid key has no generation setting, so the id in each audit row is whatever
            // value the entity carries when it is saved.
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier")
                .HasColumnName("id");

            // Sized text columns like this one are bounded in the SQL type itself. SQL Server
            // refuses a 7-character action with a truncation error rather than storing part of it.
            b.Property<string>("Action")
                .IsRequired()
                .HasMaxLength(6)
                .HasColumnType("nvarchar(6)")
                .HasColumnName("action");

            b.Property<DateTime>("Datetime")
                .HasColumnType("datetime2")
                .HasColumnName("datetime");

            // Both value columns are required, so an audit row with nothing before or after must
            // hold an empty string here, not null.
            b.Property<string>("NewValue")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("newValue");

            b.Property<string>("OldValue")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("oldValue");

            b.Property<string>("RecordId")
                .IsRequired()
                .HasMaxLength(300)
                .HasColumnType("nvarchar(300)")
                .HasColumnName("recordId");

            b.Property<string>("TableName")
                .IsRequired()
                .HasMaxLength(64)
                .HasColumnType("nvarchar(64)")
                .HasColumnName("tableName");

            b.HasKey("Id");

            b.ToTable("auditLog");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.ContractRollRuleEntity", b =>
        {
            // The 30-character root matches the symbolRoot key of instrument, though this table
            // declares no foreign key to it.
            b.Property<string>("SymbolRoot")
                .HasMaxLength(30)
                .HasColumnType("nvarchar(30)")
                .HasColumnName("symbolRoot");

            b.Property<string>("PreviousContractMonth")
                .HasMaxLength(10)
                .HasColumnType("nvarchar(10)")
                .HasColumnName("previousContractMonth");

            b.Property<string>("NextContractMonth")
                .IsRequired()
                .HasMaxLength(10)
                .HasColumnType("nvarchar(10)")
                .HasColumnName("nextContractMonth");

            // decimal(15,5) keeps five places after the point and up to ten before, so the largest
            // price it stores is 9999999999.99999. Both roll prices are nullable and stay null
            // until set.
            b.Property<decimal?>("NextContractPrice")
                .HasColumnType("decimal(15,5)")
                .HasColumnName("nextContractPrice");

            b.Property<decimal?>("PreviousContractPrice")
                .HasColumnType("decimal(15,5)")
                .HasColumnName("previousContractPrice");

            b.Property<DateTime>("ScheduleDatetime")
                .HasColumnType("datetime2")
                .HasColumnName("scheduleDatetime");

            // With ValueGeneratedOnAdd and a default of false, EF leaves triggered out of the
            // INSERT while the entity holds false. A new rule therefore starts untriggered, and an
            // update later sets it.
            b.Property<bool>("Triggered")
                .ValueGeneratedOnAdd()
                .HasColumnType("bit")
                .HasDefaultValue(false)
                .HasColumnName("triggered");

            // Nullable, so it stays empty until an update fills it in. Nothing in the schema makes
            // it agree with the triggered flag.
            b.Property<DateTime?>("TriggeredDatetime")
                .HasColumnType("datetime2")
                .HasColumnName("triggeredDatetime");

            // The composite key allows one roll rule per symbol root and previous contract month.
            // Key columns are always non-null, so PreviousContractMonth is required here even
            // without an IsRequired call.
            b.HasKey("SymbolRoot", "PreviousContractMonth");

            b.ToTable("contractRollRule");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.ContractSettlementRuleEntity", b =>
        {
            // Settlement rules use the same 30-character root and the same 10-character month
            // sizes as the roll rules above.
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

            b.Property<decimal?>("SettlementPrice")
                .HasColumnType("decimal(15,5)")
                .HasColumnName("settlementPrice");

            // Same rule as the roll table: a false flag is omitted on insert and the database
            // default of false is stored.
            b.Property<bool>("Triggered")
                .ValueGeneratedOnAdd()
                .HasColumnType("bit")
                .HasDefaultValue(false)
                .HasColumnName("triggered");

            b.Property<DateTime?>("TriggeredDatetime")
                .HasColumnType("datetime2")
                .HasColumnName("triggeredDatetime");

            // One settlement rule per symbol root and contract month; a second rule for the same
            // pair collides on the key.
            b.HasKey("SymbolRoot", "ContractMonth");

            b.ToTable("contractSettlementRule");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.EventLogEntity", b =>
        {
            // Like the audit log, event rows bring their own Guid key and nothing generates one.
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier")
                .HasColumnName("id");

            // data is capped at 300 characters and description at 500; longer text is refused by
            // the database, not shortened.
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

            // Stored as 20 characters of text, not as a numeric address type, so any address
            // string longer than that is rejected on insert.
            b.Property<string>("IpAddress")
                .IsRequired()
                .HasMaxLength(20)
                .HasColumnType("nvarchar(20)")
                .HasColumnName("ipAddress");

            // requestId is neither part of a key nor indexed, so finding all events for one
            // request scans the whole table.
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

            // Keys on the Guid alone; nothing constrains two events to have different timestamps
            // or request ids.
            b.HasKey("Id");

            b.ToTable("eventLog");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
        {
            // The key is named Id in code but lives in the symbolRoot column.
            // StrategyEntity.SymbolRoot points at it, and both are nvarchar(30).
            b.Property<string>("Id")
                .HasMaxLength(30)
                .HasColumnType("nvarchar(30)")
                .HasColumnName("symbolRoot");

            // Required text of unbounded length, so an instrument with no contracts stores an
            // empty string here.
            b.Property<string>("AvailableContracts")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("availableContracts");

            // decimal(10, 3) leaves seven digits before the point, up to 9999999.999. The default
            // of 1 comes with ValueGeneratedOnAdd, so an entity inserted with 0 is sent without
            // this column and the row stores 1. Any nonzero value is written as given.
            b.Property<decimal>("BigPointValue")
                .ValueGeneratedOnAdd()
                .HasColumnType("decimal(10, 3)")
                .HasDefaultValue(1m)
                .HasColumnName("bigPointValue");

            // Commission keeps five decimal places with up to ten integer digits, the same scale
            // as the transaction commission further down.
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

            // Both flags default to false through the database, and a new instrument with false in
            // either is inserted without that column.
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

            // initialCapital and margin use decimal(15, 3): twelve integer digits and three
            // places, so 1500.5 stores as 1500.500.
            b.Property<decimal>("InitialCapital")
                .HasColumnType("decimal(15, 3)")
                .HasColumnName("initialCapital");

            b.Property<decimal>("Margin")
                .HasColumnType("decimal(15, 3)")
                .HasColumnName("margin");

            // Declared as nvarchar(64) without HasMaxLength, which matches the 64-character name
            // key of marketHours it refers to. The index further down serves both lookups by
            // market hours and the foreign key check when a market-hours row is deleted.
            b.Property<string>("MarketHoursName")
                .IsRequired()
                .HasColumnType("nvarchar(64)")
                .HasColumnName("marketHoursName");

            // An int with no default, so the entity's value, 0 included, is written exactly as
            // held.
            b.Property<int>("NumOfDisplayContracts")
                .HasColumnType("int")
                .HasColumnName("numOfDisplayContracts");

            // decimal(12, 5) holds a tick such as 0.25 as 0.25000 and allows up to 9999999.99999.
            // As with bigPointValue, a tick of 0 on insert is omitted and the database stores 1.
            b.Property<decimal>("PriceTick")
                .ValueGeneratedOnAdd()
                .HasColumnType("decimal(12, 5)")
                .HasDefaultValue(1m)
                .HasColumnName("priceTick");

            // decimal(6, 3) keeps three places and at most three digits before the point, so the
            // largest slippage it stores is 999.999.
            b.Property<decimal>("SlippagePoint")
                .HasColumnType("decimal(6, 3)")
                .HasColumnName("slippagePoint");

            // This is the column Up adds. The model gives it no default, so EF sends the entity's
            // own value on every insert. The empty-string default only matters for rows that
            // existed when the column appeared, or for SQL that leaves the column out.
            b.Property<string>("TradingSymbolRoots")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("tradingSymbolRoots");

            // No default and not nullable, so every insert and update must carry the timestamp the
            // caller wants stored.
            b.Property<DateTime>("UpdatedDatetime")
                .HasColumnType("datetime2")
                .HasColumnName("updatedDatetime");

            b.HasKey("Id");

            b.HasIndex("MarketHoursName");

            b.ToTable("instrument");
        });

        // Internal orders and the order table below have the same columns. SQL Server assigns each
        // row a bigint IDENTITY id, which EF reads back into the entity after SaveChanges.
        modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
        {
            b.Property<long>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("bigint")
                .HasColumnName("id");

            SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

            // bs and positionType are single-character codes; a longer string is refused by
            // nvarchar(1).
            b.Property<string>("Bs")
                .IsRequired()
                .HasMaxLength(1)
                .HasColumnType("nvarchar(1)")
                .HasColumnName("bs");

            b.Property<DateTime>("CreatedDatetime")
                .HasColumnType("datetime2")
                .HasColumnName("createdDatetime");

            // Nullable, so an order that hasn't been dealt has no deal time here.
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

            // decimal(15,7) gives seven decimal places and eight integer digits, up to
            // 99999999.9999999.
            b.Property<decimal>("Price")
                .HasColumnType("decimal(15,7)")
                .HasColumnName("price");

            b.Property<int>("Qty")
                .HasColumnType("int")
                .HasColumnName("qty");

            // Unlike most text columns here, status has no IsRequired and may be null.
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

            // Indexed because each internal order hangs off a strategy through this column, which
            // the cascading foreign key further down also uses.
            b.HasIndex("StrategyId");

            b.ToTable("internalOrder");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
        {
            // The key property Id is stored in the name column, which instrument.marketHoursName
            // references.
            b.Property<string>("Id")
                .HasMaxLength(64)
                .HasColumnType("nvarchar(64)")
                .HasColumnName("name");

            b.Property<string>("Timezone")
                .IsRequired()
                .HasMaxLength(50)
                .HasColumnType("nvarchar(50)")
                .HasColumnName("timezone");

            // Sessions are kept as unbounded text in one column rather than as rows of their own.
            b.Property<string>("TradingSessions")
                .IsRequired()
                .HasColumnType("nvarchar(max)")
                .HasColumnName("tradingSessions");

            b.HasKey("Id");

            b.ToTable("marketHours");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.OrderEntity", b =>
        {
            // Same IDENTITY bigint key as internal orders; the two tables draw their ids
            // independently.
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

            // order is a reserved word in SQL, and EF brackets every table name, so statements
            // against this table still parse.
            b.ToTable("order");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
        {
            // StrategyId and Period together form the key, so this table stores one row of
            // statistics per strategy and period label of up to 11 characters.
            b.Property<int>("StrategyId")
                .HasColumnType("int")
                .HasColumnName("strategyId");

            b.Property<string>("Period")
                .HasMaxLength(11)
                .HasColumnType("nvarchar(11)")
                .HasColumnName("period");

            // The money figures use decimal(20,5): fifteen integer digits and five places.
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

            // Ratios use decimal(12,3), up to 999999999.999, with three decimal places kept.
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

            // Both extreme-total timestamps are nullable, so a period with no trades can leave
            // them empty.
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

            b.Property<decimal>("ProfitFactor")
                .HasColumnType("decimal(10,3)")
                .HasColumnName("profitFactor");

            b.Property<decimal>("ReturnOnInvestment")
                .HasColumnType("decimal(12,3)")
                .HasColumnName("returnOnInvestment");

            b.Property<decimal>("TotalPnl")
                .HasColumnType("decimal(20,5)")
                .HasColumnName("totalPnl");

            // decimal(6,3) stores 55.125 exactly, while 1000 or more does not fit.
            b.Property<decimal>("WinRate")
                .HasColumnType("decimal(6,3)")
                .HasColumnName("winRate");

            b.HasKey("StrategyId", "Period");

            b.ToTable("performanceOverview");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.PortfolioEntity", b =>
        {
            // Portfolio rows are keyed by strategy and an exact datetime2 instant, so two
            // snapshots for one strategy at the same instant collide.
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

            // The column names are spelled dailyUnRealizedPnl and unRealizedPnl; EF uses these
            // exact names in SQL whatever the property casing.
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

            b.ToTable("portfolio");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
        {
            // Position logs carry an application-supplied Guid key, like the audit and event logs.
            b.Property<Guid>("Id")
                .HasColumnType("uniqueidentifier")
                .HasColumnName("id");

            // Defaults to false on insert for the same reason as the other flags: a false value is
            // left out and the database default applies.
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

            // A non-nullable Guid, so every log row names a previous log id, even the first in its
            // sequence.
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

            // The unique index lets each previous log id be followed by at most one row for a
            // given strategy and symbol. A second row with the same three values fails on insert.
            b.HasIndex("PreviousLogId", "StrategyId", "Symbol")
                .IsUnique();

            b.ToTable("positionChangeLog");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
        {
            // No column name is mapped, so the key column is called Id. It is an int IDENTITY, and
            // strategy signals reuse it as their own key.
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

            // description is the widest bounded column in the model, at 3000 characters.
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

            // The default is true with ValueGeneratedOnAdd. A new entity holding false matches the
            // CLR default, so EF omits the column and the row stores true. Turning the flag off
            // takes an update after the insert, and enableUpload below behaves the same way.
            b.Property<bool>("EnableContractRoll")
                .ValueGeneratedOnAdd()
                .HasColumnType("bit")
                .HasDefaultValue(true)
                .HasColumnName("enableContractRoll");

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

            b.Property<bool>("Recommended")
                .ValueGeneratedOnAdd()
                .HasColumnType("bit")
                .HasDefaultValue(false)
                .HasColumnName("recommended");

            b.Property<string>("SymbolRoot")
                .IsRequired()
                .HasMaxLength(30)
                .HasColumnType("nvarchar(30)")
                .HasColumnName("symbolRoot");

            // Strategies already carry their own required, unbounded tradingSymbolRoots, separate
            // from the instrument column added by Up.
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

            // symbolRoot and userAccount are indexed because each is a foreign key that lookups
            // and delete checks go through.
            b.HasIndex("SymbolRoot");

            b.HasIndex("UserAccount");

            // Strategy names are unique per user account, so two users may share a name but one
            // user can't reuse it.
            b.HasIndex("Name", "UserAccount")
                .IsUnique();

            b.ToTable("strategy");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.StrategySignalEntity", b =>
        {
            // The signal key has no generation because it is also the foreign key to strategy:
            // each signal takes the id of the strategy it belongs to.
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

            b.ToTable("strategySignal");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyTagEntity", b =>
        {
            b.Property<int>("StrategyId")
                .HasColumnType("int")
                .HasColumnName("strategyId");

            b.Property<string>("TagName")
                .HasMaxLength(128)
                .HasColumnType("nvarchar(128)")
                .HasColumnName("tagName");

            // The key is the pair, so one strategy lists each tag once, and the same tag can
            // appear on many strategies.
            b.HasKey("StrategyId", "TagName");

            b.ToTable("strategyTag");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.TransactionEntity", b =>
        {
            // Transactions get a bigint IDENTITY id like the order tables.
            b.Property<long>("Id")
                .ValueGeneratedOnAdd()
                .HasColumnType("bigint")
                .HasColumnName("id");

            SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

            // An int property holding 0 is the CLR default, so EF omits archivedGroupId on insert
            // and the row stores -1. A transaction can only get group 0 through a later update.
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

            // No relationship is declared for internalOrderId, so the database doesn't check that
            // the referenced internal order exists.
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

            // simulated defaults to false, and a false value on insert is omitted so the default
            // applies.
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

            b.Property<decimal>("Tax")
                .HasColumnType("decimal(15, 5)")
                .HasColumnName("tax");

            b.HasKey("Id");

            b.HasIndex("StrategyId");

            b.ToTable("transaction");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
        {
            // The user key Id is stored in the account column, which strategy.userAccount
            // references at the same 128-character size.
            b.Property<string>("Id")
                .HasMaxLength(128)
                .HasColumnType("nvarchar(128)")
                .HasColumnName("account");

            // Both user flags default to true, so a new user saved with false in either still gets
            // true until an update changes it.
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

            // No column name is mapped, so this column is named ReadableStrategies, unlike the
            // camel-case columns around it.
            b.Property<string>("ReadableStrategies")
                .IsRequired()
                .HasColumnType("nvarchar(max)");

            b.Property<string>("Role")
                .IsRequired()
                .HasMaxLength(14)
                .HasColumnType("nvarchar(14)")
                .HasColumnName("role");

            b.HasKey("Id");

            b.ToTable("user");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
        {
            // Restrict stops a market-hours row from being deleted while any instrument still
            // names it.
            b.HasOne("StrategyCenter.Core.Domain.MarketHoursEntity", "MarketHours")
                .WithMany("Instruments")
                .HasForeignKey("MarketHoursName")
                .OnDelete(DeleteBehavior.Restrict)
                .IsRequired();

            b.Navigation("MarketHours");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
        {
            // Cascade removes a strategy's internal orders when the strategy row is deleted.
            b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                .WithMany("InternalOrders")
                .HasForeignKey("StrategyId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Strategy");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.OrderEntity", b =>
        {
            b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                .WithMany("Orders")
                .HasForeignKey("StrategyId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Strategy");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
        {
            // Performance rows, portfolio rows, position logs and tags below all cascade from
            // strategy in the same way.
            b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                .WithMany("PerformanceOverviews")
                .HasForeignKey("StrategyId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Strategy");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.PortfolioEntity", b =>
        {
            b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                .WithMany("Portfolios")
                .HasForeignKey("StrategyId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Strategy");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
        {
            b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                .WithMany("PositionChangeLogs")
                .HasForeignKey("StrategyId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Strategy");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
        {
            // Restrict keeps an instrument from being deleted while any strategy uses its symbol
            // root.
            b.HasOne("StrategyCenter.Core.Domain.InstrumentEntity", "Instrument")
                .WithMany("Strategies")
                .HasForeignKey("SymbolRoot")
                .OnDelete(DeleteBehavior.Restrict)
                .IsRequired();

            // Deleting a user cascades to that user's strategies. Those deletes go through only if
            // no transaction or signal row still refers to the strategies, because those two links
            // use NoAction.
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
            // A one-to-one link sharing the key: the signal's Id is the strategy's Id. NoAction
            // means the database refuses to delete a strategy that still has a signal row.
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
            // NoAction makes SQL Server reject deleting a strategy while any of its transactions
            // remain, so those rows have to go first.
            b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                .WithMany("Transactions")
                .HasForeignKey("StrategyId")
                .OnDelete(DeleteBehavior.NoAction)
                .IsRequired();

            b.Navigation("Strategy");
        });

        // These blocks only declare the collection side of relationships already set up above;
        // they add no columns or keys.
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

            // Marking StrategySignal required on the principal side means the model expects each
            // strategy to have its signal. The database doesn't enforce this; it only checks the
            // foreign key from the signal side.
            b.Navigation("StrategySignal")
                .IsRequired();

            b.Navigation("StrategyTags");

            b.Navigation("Transactions");
        });

        modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
        {
            // Closes the user-to-strategy relationship with its collection navigation, the last
            // inverse side in the model.
            b.Navigation("Strategies");
        });
    }
}
#pragma warning restore MA0009 // Add regex evaluation timeout
