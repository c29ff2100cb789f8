using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    [DbContext(typeof(SqlDbContext))]
    [Migration("20240629010221_Initial")]
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // This method is the model snapshot EF Core compares against when it builds the next
            // migration. Keep it in step with the entity configuration, or the next migration will
            // contain spurious or missing changes.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // This makes identity the default key generation for the whole model on SQL Server. It
            // is why the numeric Id keys below get IDENTITY columns rather than sequences.
            modelBuilder.UseIdentityColumns();

            // Audit rows have no foreign keys, so they outlive the records they describe.
            modelBuilder.Entity("StrategyCenter.Core.Domain.AuditLogEntity", b =>
            {
                // The Guid key has no value generation configured here. Callers must supply a
                // distinct Id for every entry.
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("id");

                // The action text is limited to 6 characters. Longer values fail on save.
                b.Property<string>("Action")
                    .IsRequired()
                    .HasMaxLength(6)
                    .HasColumnType("nvarchar(6)")
                    .HasColumnName("action");

                // datetime2 stores no offset or time zone. Readers must agree on which zone the
                // values are in.
                b.Property<DateTime>("Datetime")
                    .HasColumnType("datetime2")
                    .HasColumnName("datetime");

                b.Property<string>("NewValue")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("newValue");

                b.Property<string>("OldValue")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("oldValue");

                // Keys are stored as text of up to 300 characters, so composite keys from any
                // table fit in one column.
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

                // This is a single Guid key with no other index, so lookups by table or record id
                // scan the table.
                b.HasKey("Id");

                b.ToTable("auditLog", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.ContractRollRuleEntity", b =>
            {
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

                b.Property<decimal?>("NextContractPrice")
                    .HasColumnType("decimal(15,5)")
                    .HasColumnName("nextContractPrice");

                // This property is stored in a column named settlementPrice. Queries and raw SQL
                // must use that column name, not the property name.
                b.Property<decimal?>("PreviousContractPrice")
                    .HasColumnType("decimal(15,5)")
                    .HasColumnName("settlementPrice");

                b.Property<DateTime>("ScheduleDatetime")
                    .HasColumnType("datetime2")
                    .HasColumnName("scheduleDatetime");

                // Rules start untriggered because an omitted or false value falls to the database
                // default. triggeredDatetime stays null until it is set.
                b.Property<bool>("Triggered")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasColumnName("triggered");

                b.Property<DateTime?>("TriggeredDatetime")
                    .HasColumnType("datetime2")
                    .HasColumnName("triggeredDatetime");

                // The key allows one roll rule per symbol root and previous contract month. Adding
                // a second rule for the same pair fails with a duplicate key error.
                b.HasKey("SymbolRoot", "PreviousContractMonth");

                b.ToTable("contractRollRule", (string)null);
            });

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

                b.Property<decimal?>("SettlementPrice")
                    .HasColumnType("decimal(15,5)")
                    .HasColumnName("settlementPrice");

                b.Property<bool>("Triggered")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasColumnName("triggered");

                b.Property<DateTime?>("TriggeredDatetime")
                    .HasColumnType("datetime2")
                    .HasColumnName("triggeredDatetime");

                // The key allows one settlement rule per symbol root and contract month.
                b.HasKey("SymbolRoot", "ContractMonth");

                b.ToTable("contractSettlementRule", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.EventLogEntity", b =>
            {
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("id");

                // The event payload holds at most 300 characters.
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

                // The level name is limited to 7 characters.
                b.Property<string>("EventLevel")
                    .IsRequired()
                    .HasMaxLength(7)
                    .HasColumnType("nvarchar(7)")
                    .HasColumnName("eventLevel");

                // Event names must fit in 29 characters.
                b.Property<string>("EventName")
                    .IsRequired()
                    .HasMaxLength(29)
                    .HasColumnType("nvarchar(29)")
                    .HasColumnName("eventName");

                // Values longer than 20 characters are rejected on save. A dotted IPv4 address
                // takes at most 15.
                b.Property<string>("IpAddress")
                    .IsRequired()
                    .HasMaxLength(20)
                    .HasColumnType("nvarchar(20)")
                    .HasColumnName("ipAddress");

                b.Property<Guid>("RequestId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("requestId");

                b.Property<string>("Source")
                    .IsRequired()
                    .HasMaxLength(64)
                    .HasColumnType("nvarchar(64)")
                    .HasColumnName("source");

                // This column has no foreign key to user, so an event entry survives after its
                // user is deleted.
                b.Property<string>("UserAccount")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)")
                    .HasColumnName("userAccount");

                b.HasKey("Id");

                b.ToTable("eventLog", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
            {
                b.Property<string>("Id")
                    .HasMaxLength(30)
                    .HasColumnType("nvarchar(30)")
                    .HasColumnName("symbolRoot");

                // This is stored as unbounded nvarchar(max), so the database applies no length or
                // format check to it.
                b.Property<string>("AvailableContracts")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("availableContracts");

                // The default of 1 applies when the inserted value is 0, the CLR default, so a
                // zero big point value can never be inserted. Values run up to 9999999.999, which
                // is seven integer digits and three decimals.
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

                // Instruments are hidden by default unless enabled on insert.
                b.Property<bool>("EnableDisplay")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasColumnName("enableDisplay");

                // Trading is disabled by default unless it is enabled on insert.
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

                // decimal(15,3) holds up to 12 integer digits and three decimals.
                b.Property<decimal>("InitialCapital")
                    .HasColumnType("decimal(15, 3)")
                    .HasColumnName("initialCapital");

                b.Property<decimal>("Margin")
                    .HasColumnType("decimal(15, 3)")
                    .HasColumnName("margin");

                // This column has no max length of its own. Its type is fixed to nvarchar(64) so
                // it matches the marketHours.name key it references. Change both together.
                b.Property<string>("MarketHoursName")
                    .IsRequired()
                    .HasColumnType("nvarchar(64)")
                    .HasColumnName("marketHoursName");

                b.Property<int>("NumOfDisplayContracts")
                    .HasColumnType("int")
                    .HasColumnName("numOfDisplayContracts");

                // A zero price tick on insert is replaced by 1 for the same reason. Five decimals
                // allow ticks as fine as 0.00001, with at most seven integer digits.
                b.Property<decimal>("PriceTick")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("decimal(12, 5)")
                    .HasDefaultValue(1m)
                    .HasColumnName("priceTick");

                // decimal(6,3) caps slippage at 999.999 points.
                b.Property<decimal>("SlippagePoint")
                    .HasColumnType("decimal(6, 3)")
                    .HasColumnName("slippagePoint");

                b.Property<DateTime>("UpdatedDatetime")
                    .HasColumnType("datetime2")
                    .HasColumnName("updatedDatetime");

                b.HasKey("Id");

                // This index backs the foreign key to marketHours and speeds up the Restrict check
                // when a market hours row is deleted.
                b.HasIndex("MarketHoursName");

                b.ToTable("instrument", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
            {
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("id");

                // This identity starts at 1 and steps by 1. Values are never reused after a
                // rollback or delete, so gaps in the sequence are expected.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                // This side flag is limited to one character.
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

                // The position type is stored as a single character.
                b.Property<string>("PositionType")
                    .IsRequired()
                    .HasMaxLength(1)
                    .HasColumnType("nvarchar(1)")
                    .HasColumnName("positionType");

                // decimal(15,7) holds up to 8 integer digits, a largest value of 99999999.9999999.
                // Values with more than 7 decimals are rounded.
                b.Property<decimal>("Price")
                    .HasColumnType("decimal(15,7)")
                    .HasColumnName("price");

                b.Property<int>("Qty")
                    .HasColumnType("int")
                    .HasColumnName("qty");

                // This is the only nullable text column in the order. It is left null until a
                // status is assigned.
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

                b.ToTable("internalOrder", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
            {
                b.Property<string>("Id")
                    .HasMaxLength(64)
                    .HasColumnType("nvarchar(64)")
                    .HasColumnName("name");

                // The time zone name holds at most 50 characters.
                b.Property<string>("Timezone")
                    .IsRequired()
                    .HasMaxLength(50)
                    .HasColumnType("nvarchar(50)")
                    .HasColumnName("timezone");

                // The sessions are stored as unbounded text. Any structure in them is not enforced
                // by the database.
                b.Property<string>("TradingSessions")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("tradingSessions");

                b.HasKey("Id");

                b.ToTable("marketHours", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.OrderEntity", b =>
            {
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("id");

                // This table has its own identity starting at 1, separate from internalOrder. Ids
                // from the two tables can therefore hold the same numbers.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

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

                // order, transaction and user are reserved words in T-SQL. Raw SQL against these
                // tables must quote them, for example [order].
                b.ToTable("order", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
            {
                b.Property<int>("StrategyId")
                    .HasColumnType("int")
                    .HasColumnName("strategyId");

                b.Property<string>("Period")
                    .HasMaxLength(11)
                    .HasColumnType("nvarchar(11)")
                    .HasColumnName("period");

                // The statistics use decimal(20,5), which holds up to 15 integer digits, so large
                // cumulative totals still fit.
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

                // decimal(12,3) gives nine integer digits and three decimals. A value of 0.1234 is
                // stored as 0.123.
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

                // decimal(10,3) holds up to 9999999.999 and keeps three decimals.
                b.Property<decimal>("ProfitFactor")
                    .HasColumnType("decimal(10,3)")
                    .HasColumnName("profitFactor");

                b.Property<decimal>("ReturnOnInvestment")
                    .HasColumnType("decimal(12,3)")
                    .HasColumnName("returnOnInvestment");

                b.Property<decimal>("TotalPnl")
                    .HasColumnType("decimal(20,5)")
                    .HasColumnName("totalPnl");

                // decimal(6,3) holds at most 999.999.
                b.Property<decimal>("WinRate")
                    .HasColumnType("decimal(6,3)")
                    .HasColumnName("winRate");

                // The key allows one performance row per strategy and period. The period value
                // holds at most 11 characters.
                b.HasKey("StrategyId", "Period");

                b.ToTable("performanceOverview", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.PortfolioEntity", b =>
            {
                b.Property<int>("StrategyId")
                    .HasColumnType("int")
                    .HasColumnName("strategyId");

                b.Property<DateTime>("Datetime")
                    .HasColumnType("datetime2")
                    .HasColumnName("datetime");

                // decimal(15,5) holds up to 10 integer digits, for example 9999999999.99999. A
                // larger running total fails with an arithmetic overflow on save.
                b.Property<decimal>("DailyNetPnl")
                    .HasColumnType("decimal(15,5)")
                    .HasColumnName("dailyNetPnl");

                b.Property<decimal>("DailyRealizedPnl")
                    .HasColumnType("decimal(15,5)")
                    .HasColumnName("dailyRealizedPnl");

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

                // The key allows one portfolio row per strategy per exact datetime2 instant. Two
                // snapshots with the same timestamp conflict.
                b.HasKey("StrategyId", "Datetime");

                b.ToTable("portfolio", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
            {
                // No generation is configured for this Guid key either, so each log entry needs
                // its own Id from the caller.
                b.Property<Guid>("Id")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("id");

                // New entries are unarchived unless they are set to true.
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

                b.Property<Guid>("PreviousLogId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("previousLogId");

                b.Property<int>("PreviousPosition")
                    .HasColumnType("int")
                    .HasColumnName("previousPosition");

                // The precision here matches the order price, decimal(15,7), so fill prices copy
                // across without losing digits.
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

                // Filtering by strategy alone uses this index, because the unique index below
                // leads with PreviousLogId.
                b.HasIndex("StrategyId");

                // The unique index allows each log entry to have at most one successor per
                // strategy and symbol, so the entries form a single chain. Two writers that append
                // after the same previous entry will collide on this index, and the second insert
                // fails. PreviousLogId is non-nullable, so the first entry of a chain also needs a
                // PreviousLogId value. Only one first entry per strategy and symbol can share that
                // value.
                b.HasIndex("PreviousLogId", "StrategyId", "Symbol")
                    .IsUnique();

                b.ToTable("positionChangeLog", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
            {
                // No column name is configured, so the key column is called "Id". This differs
                // from the lower-case "id" used by the other tables.
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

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

                // With ValueGeneratedOnAdd and a database default of true, EF Core leaves out a
                // false value on insert because false is the CLR default. The database then stores
                // true, so a new strategy cannot be created with contract roll disabled in one
                // insert. It has to be updated afterwards.
                b.Property<bool>("EnableContractRoll")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(true)
                    .HasColumnName("enableContractRoll");

                // Subscription is disabled by default unless enabled on insert.
                b.Property<bool>("EnableSubscription")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasColumnName("enableSubscription");

                // Trading for a new strategy is disabled by default.
                b.Property<bool>("EnableTrading")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasColumnName("enableTrading");

                // This has the same insert behaviour as enableContractRoll: a false value on a new
                // row becomes true. Only a later update can store false.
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

                // This foreign key to instrument.symbolRoot must stay nvarchar(30) to match that
                // key's type.
                b.Property<string>("SymbolRoot")
                    .IsRequired()
                    .HasMaxLength(30)
                    .HasColumnType("nvarchar(30)")
                    .HasColumnName("symbolRoot");

                // This is also nvarchar(max), and the database does not validate its contents.
                b.Property<string>("TradingSymbolRoots")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("tradingSymbolRoots");

                b.Property<DateTime>("UpdatedDatetime")
                    .HasColumnType("datetime2")
                    .HasColumnName("updatedDatetime");

                // This foreign key to user.account must keep the 128-character length of that key.
                b.Property<string>("UserAccount")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)")
                    .HasColumnName("userAccount");

                b.HasKey("Id");

                b.HasIndex("SymbolRoot");

                b.HasIndex("UserAccount");

                // A strategy name only has to be unique for one user account. Different accounts
                // may reuse the same name.
                b.HasIndex("Name", "UserAccount")
                    .IsUnique();

                b.ToTable("strategy", (string)null);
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

                // The composite key stops a strategy from carrying the same tag twice.
                b.HasKey("StrategyId", "TagName");

                b.ToTable("strategyTag", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.TransactionEntity", b =>
            {
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("id");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                // The database default of -1 is written whenever the inserted value equals the CLR
                // default of 0. An explicit 0 is therefore stored as -1, and 0 can never be set on
                // insert.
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

                // No relationship is configured for this column, so the database does not check
                // that the referenced internal order exists.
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

                // Transactions count as real unless Simulated is set to true on insert.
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

                b.ToTable("transaction", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
            {
                b.Property<string>("Id")
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)")
                    .HasColumnName("account");

                // A new user inserted with EnableLogin = false still gets true from the database
                // default. Disabling login takes a separate update.
                b.Property<bool>("EnableLogin")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(true)
                    .HasColumnName("enableLogin");

                // A false value on insert is replaced by the database default of true, as with
                // enableLogin.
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

                // The stored value is limited to 128 characters.
                b.Property<string>("Password")
                    .IsRequired()
                    .HasMaxLength(128)
                    .HasColumnType("nvarchar(128)")
                    .HasColumnName("password");

                // No column name is configured, so the column takes the property name
                // "ReadableStrategies" as written.
                b.Property<string>("ReadableStrategies")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                // Role names are limited to 14 characters.
                b.Property<string>("Role")
                    .IsRequired()
                    .HasMaxLength(14)
                    .HasColumnType("nvarchar(14)")
                    .HasColumnName("role");

                b.HasKey("Id");

                b.ToTable("user", (string)null);
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
            {
                // Restrict stops a market hours row from being deleted while an instrument still
                // uses it.
                b.HasOne("StrategyCenter.Core.Domain.MarketHoursEntity", "MarketHours")
                    .WithMany("Instruments")
                    .HasForeignKey("MarketHoursName")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("MarketHours");
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
            {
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
                // Restrict stops an instrument from being deleted while any strategy still refers
                // to its symbol root.
                b.HasOne("StrategyCenter.Core.Domain.InstrumentEntity", "Instrument")
                    .WithMany("Strategies")
                    .HasForeignKey("SymbolRoot")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Deleting a user cascades to all of that user's strategies, and from there to
                // their orders, internal orders, performance, portfolio, position logs and tags.
                // Transactions do not cascade and will block the delete.
                b.HasOne("StrategyCenter.Core.Domain.UserEntity", "User")
                    .WithMany("Strategies")
                    .HasForeignKey("UserAccount")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Instrument");

                b.Navigation("User");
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
                // NoAction means deleting a strategy that still has transactions fails with a
                // foreign key error. Remove or reassign its transactions first. The same applies
                // when a user delete cascades down to that user's strategies.
                b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                    .WithMany("Transactions")
                    .HasForeignKey("StrategyId")
                    .OnDelete(DeleteBehavior.NoAction)
                    .IsRequired();

                b.Navigation("Strategy");
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
            {
                b.Navigation("Strategies");
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
            {
                b.Navigation("Instruments");
            });

            // These collections are the inverse side of the cascading relationships above. Loading
            // them does not change delete behaviour.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
            {
                b.Navigation("InternalOrders");

                b.Navigation("Orders");

                b.Navigation("PerformanceOverviews");

                b.Navigation("Portfolios");

                b.Navigation("PositionChangeLogs");

                b.Navigation("StrategyTags");

                b.Navigation("Transactions");
            });

            modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
            {
                b.Navigation("Strategies");
            });
#pragma warning restore 612, 618
        }
    }
}
