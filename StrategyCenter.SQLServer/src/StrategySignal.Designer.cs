using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    [DbContext(typeof(SqlDbContext))]
    [Migration("20240718204853_StrategySignal")]
    partial class StrategySignal
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // 128 is the SQL Server limit on identifier length. Any generated name for a key, an
            // index or a constraint longer than this is shortened.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.6")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // With this setting, integer keys that are generated on add become IDENTITY columns
            // unless the entity says otherwise.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            modelBuilder.Entity("StrategyCenter.Core.Domain.AuditLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("id");

                    b.Property<string>("Action")
                        .IsRequired()
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)")
                        .HasColumnName("action");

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

                    b.ToTable("auditLog", (string)null);
                });

            // This entity has one row per pair of symbol root and month being rolled from. A
            // second rule for the same pair fails on the composite key.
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

                    // The property is named PreviousContractPrice, but it is stored in a column
                    // called settlementPrice. Queries written in raw SQL must use the column name.
                    b.Property<decimal?>("PreviousContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("settlementPrice");

                    b.Property<DateTime>("ScheduleDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("scheduleDatetime");

                    // The database default is false, and EF treats false as "not set". Inserting
                    // false leaves the value to the default, which gives the same result.
                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("triggered");

                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("triggeredDatetime");

                    // PreviousContractMonth is part of the key, so it cannot be null in the
                    // database even though it is not marked as required.
                    b.HasKey("SymbolRoot", "PreviousContractMonth");

                    b.ToTable("contractRollRule", (string)null);
                });

            // This entity has one settlement rule for each pair of symbol root and contract month.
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

                    b.HasKey("SymbolRoot", "ContractMonth");

                    b.ToTable("contractSettlementRule", (string)null);
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.EventLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("id");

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

                    b.Property<string>("UserAccount")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("userAccount");

                    b.HasKey("Id");

                    b.ToTable("eventLog", (string)null);
                });

            // The CLR key Id is stored in a column named symbolRoot. This is the value that
            // strategies reference through their own SymbolRoot.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbolRoot");

                    // This is stored as unbounded text. The shown model puts no length limit or
                    // format on the value.
                    b.Property<string>("AvailableContracts")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("availableContracts");

                    // The database default of 1 applies only when EF sees the CLR default of 0.
                    // Because of that, an instrument can never be saved with a value of 0 through
                    // EF.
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

                    b.Property<decimal>("InitialCapital")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("initialCapital");

                    b.Property<decimal>("Margin")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("margin");

                    // This is the foreign key to marketHours.name, so its type nvarchar(64) must
                    // stay the same as that key's type. The index supports the join and the check
                    // made when a market hours row is deleted.
                    b.Property<string>("MarketHoursName")
                        .IsRequired()
                        .HasColumnType("nvarchar(64)")
                        .HasColumnName("marketHoursName");

                    b.Property<int>("NumOfDisplayContracts")
                        .HasColumnType("int")
                        .HasColumnName("numOfDisplayContracts");

                    // Like bigPointValue, an explicit 0 is replaced by the database default of 1
                    // when the row is inserted.
                    b.Property<decimal>("PriceTick")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("decimal(12, 5)")
                        .HasDefaultValue(1m)
                        .HasColumnName("priceTick");

                    // decimal(6,3) allows values only up to 999.999. A larger slippage value fails
                    // when the row is saved.
                    b.Property<decimal>("SlippagePoint")
                        .HasColumnType("decimal(6, 3)")
                        .HasColumnName("slippagePoint");

                    b.Property<DateTime>("UpdatedDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("updatedDatetime");

                    b.HasKey("Id");

                    b.HasIndex("MarketHoursName");

                    b.ToTable("instrument", (string)null);
                });

            // This table has the same columns as order. The two are kept separate, and both depend
            // on strategy with cascade delete.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    // Ids are bigint identities assigned by the database. A value set on a new
                    // entity is not used as the key.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // This is limited to a single character. The code values allowed in it are not
                    // set by the schema.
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

                    b.ToTable("internalOrder", (string)null);
                });

            // The key Id is stored in a column called name. Instruments refer to it through
            // MarketHoursName.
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

            // The table name "order" is a reserved word in SQL, so raw SQL needs to quote it as
            // [order].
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

                    b.ToTable("order", (string)null);
                });

            // There is one row for each pair of strategy and period label, and a label can be at
            // most 11 characters.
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

                    // decimal(12,3) keeps three decimal places. For example, a ratio of 0.12345 is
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

                    b.Property<decimal>("ProfitFactor")
                        .HasColumnType("decimal(10,3)")
                        .HasColumnName("profitFactor");

                    b.Property<decimal>("ReturnOnInvestment")
                        .HasColumnType("decimal(12,3)")
                        .HasColumnName("returnOnInvestment");

                    b.Property<decimal>("TotalPnl")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("totalPnl");

                    // decimal(6,3) tops out at 999.999. Both a fraction and a percentage fit in
                    // this range.
                    b.Property<decimal>("WinRate")
                        .HasColumnType("decimal(6,3)")
                        .HasColumnName("winRate");

                    b.HasKey("StrategyId", "Period");

                    b.ToTable("performanceOverview", (string)null);
                });

            // There is one snapshot per strategy at each timestamp. Writing the same timestamp
            // twice fails on the key.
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

                    // Note the capital R in the column name dailyUnRealizedPnl, which differs from
                    // the property name.
                    b.Property<decimal>("DailyUnrealizedPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("dailyUnRealizedPnl");

                    b.Property<decimal>("NetPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("netPnl");

                    b.Property<decimal>("RealizedPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("realizedPnl");

                    // The column name is unRealizedPnl, spelled differently from the property.
                    b.Property<decimal>("UnrealizedPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("unRealizedPnl");

                    b.HasKey("StrategyId", "Datetime");

                    b.ToTable("portfolio", (string)null);
                });

            // The log entries form a chain in which each row points back to the previous row
            // through PreviousLogId.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("id");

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

                    // PreviousLogId has no foreign key. It is a plain Guid that is always present,
                    // and the model does not check that the row it points to exists.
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

                    // A row can have only one successor for each strategy and symbol, so two
                    // writers extending the same chain at once cannot both succeed.
                    b.HasIndex("PreviousLogId", "StrategyId", "Symbol")
                        .IsUnique();

                    b.ToTable("positionChangeLog", (string)null);
                });

            // The key column keeps the default name Id, because HasColumnName is not set for it.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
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

                    // The database default is true, so EF can never insert false here. A false
                    // value for a new strategy needs a later update to stick.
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

                    // The same rule as above applies: because the default is true, an explicit
                    // false is replaced by true when the row is inserted.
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

                    b.Property<string>("SymbolRoot")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbolRoot");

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

                    // A strategy name only needs to be unique within one user account. Two users
                    // may use the same name.
                    b.HasIndex("Name", "UserAccount")
                        .IsUnique();

                    b.ToTable("strategy", (string)null);
                });

            // Id is the key and is not generated here. It takes its value from the owning
            // strategy, as set in the relationship below.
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

            // Tags are stored one row per pair of strategy and tag, so the same tag cannot appear
            // twice on one strategy.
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

                    // The default is -1, and EF also treats 0 as "not set". A new transaction
                    // saved with 0 is stored as -1.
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

                    // This is not set up as a foreign key. The database does not check that the
                    // internal order it names exists.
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

            // The key Id is stored in the account column. Strategies refer to it through
            // UserAccount.
            modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("account");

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

                    // This has no HasColumnName, so the column is named ReadableStrategies, unlike
                    // the camel-case names used elsewhere.
                    b.Property<string>("ReadableStrategies")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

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
                    // Restrict blocks deleting a marketHours row while any instrument still refers
                    // to it.
                    b.HasOne("StrategyCenter.Core.Domain.MarketHoursEntity", "MarketHours")
                        .WithMany("Instruments")
                        .HasForeignKey("MarketHoursName")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("MarketHours");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    // Deleting a strategy also deletes its internal orders in the same operation.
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
                    // Restrict blocks deleting an instrument while any strategy still uses its
                    // symbol root.
                    b.HasOne("StrategyCenter.Core.Domain.InstrumentEntity", "Instrument")
                        .WithMany("Strategies")
                        .HasForeignKey("SymbolRoot")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Deleting a user cascades to that user's strategies and from there to their
                    // orders and other child rows. The delete is blocked if a strategy still has a
                    // signal or any transactions, because those relationships use NoAction.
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
                    // This is a one-to-one relationship where the signal's Id is the strategy's
                    // Id. It must match the table and the key set up in the StrategySignal
                    // migration.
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
                    // NoAction means transaction rows have to be removed before their strategy can
                    // be deleted.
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

            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    b.Navigation("InternalOrders");

                    b.Navigation("Orders");

                    b.Navigation("PerformanceOverviews");

                    b.Navigation("Portfolios");

                    b.Navigation("PositionChangeLogs");

                    // Marking this required tells EF that every strategy is expected to have a
                    // signal. Strategy rows can still be inserted first, because only the signal
                    // row holds the foreign key.
                    b.Navigation("StrategySignal")
                        .IsRequired();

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
