using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.Postgres.Migrations
{
    [DbContext(typeof(SqlDbContext))]
    [Migration("20240718204923_StrategySignal")]
    partial class StrategySignal
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // PostgreSQL truncates identifiers longer than 63 bytes, so generated key, index and
            // constraint names are kept within that limit.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.6")
                .HasAnnotation("Relational:MaxIdentifierLength", 63);

            // Integer keys marked as generated on add become identity columns by default unless
            // configured otherwise below.
            NpgsqlModelBuilderExtensions.UseIdentityByDefaultColumns(modelBuilder);

            modelBuilder.Entity("StrategyCenter.Core.Domain.AuditLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uuid")
                        .HasColumnName("id");

                    b.Property<string>("Action")
                        .IsRequired()
                        .HasMaxLength(6)
                        .HasColumnType("character varying(6)")
                        .HasColumnName("action");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datetime");

                    b.Property<string>("NewValue")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("newValue");

                    b.Property<string>("OldValue")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("oldValue");

                    b.Property<string>("RecordId")
                        .IsRequired()
                        .HasMaxLength(300)
                        .HasColumnType("character varying(300)")
                        .HasColumnName("recordId");

                    b.Property<string>("TableName")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("character varying(64)")
                        .HasColumnName("tableName");

                    b.HasKey("Id");

                    b.ToTable("auditLog", (string)null);
                });

            // A roll rule is keyed by root and previous month, so one root can hold one rule per
            // contract month being rolled out of.
            modelBuilder.Entity("StrategyCenter.Core.Domain.ContractRollRuleEntity", b =>
                {
                    b.Property<string>("SymbolRoot")
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbolRoot");

                    b.Property<string>("PreviousContractMonth")
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("previousContractMonth");

                    b.Property<string>("NextContractMonth")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("nextContractMonth");

                    b.Property<decimal?>("NextContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("nextContractPrice");

                    // The property is PreviousContractPrice but the column is named
                    // settlementPrice; queries written against the table must use the column name.
                    b.Property<decimal?>("PreviousContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("settlementPrice");

                    b.Property<DateTime>("ScheduleDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("scheduleDatetime");

                    // Triggered defaults to false in the database, so a new rule is pending until
                    // something sets it and TriggeredDatetime.
                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("triggered");

                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("triggeredDatetime");

                    b.HasKey("SymbolRoot", "PreviousContractMonth");

                    b.ToTable("contractRollRule", (string)null);
                });

            // Keyed by root and contract month, so each contract month of a root has at most one
            // settlement rule.
            modelBuilder.Entity("StrategyCenter.Core.Domain.ContractSettlementRuleEntity", b =>
                {
                    b.Property<string>("SymbolRoot")
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbolRoot");

                    b.Property<string>("ContractMonth")
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("contractMonth");

                    b.Property<DateTime>("ScheduleDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("scheduleDatetime");

                    b.Property<decimal?>("SettlementPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("settlementPrice");

                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("triggered");

                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("triggeredDatetime");

                    b.HasKey("SymbolRoot", "ContractMonth");

                    b.ToTable("contractSettlementRule", (string)null);
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.EventLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uuid")
                        .HasColumnName("id");

                    b.Property<string>("Data")
                        .IsRequired()
                        .HasMaxLength(300)
                        .HasColumnType("character varying(300)")
                        .HasColumnName("data");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datetime");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(500)
                        .HasColumnType("character varying(500)")
                        .HasColumnName("description");

                    b.Property<string>("EventLevel")
                        .IsRequired()
                        .HasMaxLength(7)
                        .HasColumnType("character varying(7)")
                        .HasColumnName("eventLevel");

                    b.Property<string>("EventName")
                        .IsRequired()
                        .HasMaxLength(29)
                        .HasColumnType("character varying(29)")
                        .HasColumnName("eventName");

                    b.Property<string>("IpAddress")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("character varying(20)")
                        .HasColumnName("ipAddress");

                    b.Property<Guid>("RequestId")
                        .HasColumnType("uuid")
                        .HasColumnName("requestId");

                    b.Property<string>("Source")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("character varying(64)")
                        .HasColumnName("source");

                    b.Property<string>("UserAccount")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("userAccount");

                    b.HasKey("Id");

                    b.ToTable("eventLog", (string)null);
                });

            // The key property Id maps to the column symbolRoot, which strategy.symbolRoot
            // references.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbolRoot");

                    b.Property<string>("AvailableContracts")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("availableContracts");

                    // With a database default of 1, a row inserted without this value gets a
                    // multiplier of 1 rather than 0.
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
                        .HasColumnType("character varying(3)")
                        .HasColumnName("currency");

                    b.Property<string>("CurrentContractMonth")
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("currentContractMonth");

                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("displayName");

                    b.Property<bool>("EnableDisplay")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("enableDisplay");

                    b.Property<bool>("EnableTrading")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("enableTrading");

                    b.Property<string>("Exchange")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("exchange");

                    b.Property<decimal>("InitialCapital")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("initialCapital");

                    b.Property<decimal>("Margin")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("margin");

                    b.Property<string>("MarketHoursName")
                        .IsRequired()
                        .HasColumnType("character varying(64)")
                        .HasColumnName("marketHoursName");

                    b.Property<int>("NumOfDisplayContracts")
                        .HasColumnType("integer")
                        .HasColumnName("numOfDisplayContracts");

                    // Defaulting to 1 keeps the tick size non-zero when an insert omits it.
                    b.Property<decimal>("PriceTick")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("decimal(12, 5)")
                        .HasDefaultValue(1m)
                        .HasColumnName("priceTick");

                    b.Property<decimal>("SlippagePoint")
                        .HasColumnType("decimal(6, 3)")
                        .HasColumnName("slippagePoint");

                    b.Property<DateTime>("UpdatedDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("updatedDatetime");

                    b.HasKey("Id");

                    // Indexed because it is the foreign key to marketHours, which restrict-deletes
                    // while instruments refer to it.
                    b.HasIndex("MarketHoursName");

                    b.ToTable("instrument", (string)null);
                });

            // InternalOrderEntity has the same columns as OrderEntity but is stored in its own
            // table with its own identity sequence.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    // Identity by default lets the database assign the id while still accepting an
                    // explicit value on insert.
                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("Id"));

                    b.Property<string>("Bs")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("character varying(1)")
                        .HasColumnName("bs");

                    b.Property<DateTime>("CreatedDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("createdDatetime");

                    b.Property<DateTime?>("DealedDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dealedDatetime");

                    b.Property<string>("OrderType")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("orderType");

                    b.Property<string>("PositionType")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("character varying(1)")
                        .HasColumnName("positionType");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("integer")
                        .HasColumnName("qty");

                    b.Property<string>("Status")
                        .HasMaxLength(24)
                        .HasColumnType("character varying(24)")
                        .HasColumnName("status");

                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbol");

                    b.Property<string>("TimeInForce")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("character varying(3)")
                        .HasColumnName("timeInForce");

                    b.HasKey("Id");

                    b.HasIndex("StrategyId");

                    b.ToTable("internalOrder", (string)null);
                });

            // The key property Id maps to the column name, which instrument.marketHoursName
            // references.
            modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(64)
                        .HasColumnType("character varying(64)")
                        .HasColumnName("name");

                    b.Property<string>("Timezone")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("character varying(50)")
                        .HasColumnName("timezone");

                    b.Property<string>("TradingSessions")
                        .IsRequired()
                        .HasColumnType("text")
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

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("Id"));

                    b.Property<string>("Bs")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("character varying(1)")
                        .HasColumnName("bs");

                    b.Property<DateTime>("CreatedDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("createdDatetime");

                    b.Property<DateTime?>("DealedDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("dealedDatetime");

                    b.Property<string>("OrderType")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("orderType");

                    b.Property<string>("PositionType")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("character varying(1)")
                        .HasColumnName("positionType");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("integer")
                        .HasColumnName("qty");

                    b.Property<string>("Status")
                        .HasMaxLength(24)
                        .HasColumnType("character varying(24)")
                        .HasColumnName("status");

                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbol");

                    b.Property<string>("TimeInForce")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("character varying(3)")
                        .HasColumnName("timeInForce");

                    b.HasKey("Id");

                    b.HasIndex("StrategyId");

                    b.ToTable("order", (string)null);
                });

            // One overview row per strategy and period; the period text is at most 11 characters.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    b.Property<string>("Period")
                        .HasMaxLength(11)
                        .HasColumnType("character varying(11)")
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
                        .HasColumnType("integer")
                        .HasColumnName("maxConsecutiveLossTrades");

                    b.Property<int>("MaxConsecutiveWinTrades")
                        .HasColumnType("integer")
                        .HasColumnName("maxConsecutiveWinTrades");

                    b.Property<decimal>("MaxDrawdown")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("maxDrawdown");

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
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("maxTotalLossDatetime");

                    b.Property<decimal>("MaxTotalProfit")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("maxTotalProfit");

                    b.Property<DateTime?>("MaxTotalProfitDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("maxTotalProfitDatetime");

                    b.Property<int>("NumOfLossTrades")
                        .HasColumnType("integer")
                        .HasColumnName("numOfLossTrades");

                    b.Property<int>("NumOfTrades")
                        .HasColumnType("integer")
                        .HasColumnName("numOfTrades");

                    b.Property<int>("NumOfWinTrades")
                        .HasColumnType("integer")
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

                    b.Property<decimal>("WinRate")
                        .HasColumnType("decimal(6,3)")
                        .HasColumnName("winRate");

                    b.HasKey("StrategyId", "Period");

                    b.ToTable("performanceOverview", (string)null);
                });

            // One portfolio row per strategy and timestamp, so writing twice for the same instant
            // violates the key.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PortfolioEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datetime");

                    b.Property<decimal>("DailyNetPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("dailyNetPnl");

                    b.Property<decimal>("DailyRealizedPnl")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("dailyRealizedPnl");

                    // The column names use capital R in dailyUnRealizedPnl and unRealizedPnl,
                    // unlike the property names.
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

            modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uuid")
                        .HasColumnName("id");

                    b.Property<bool>("Archived")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("archived");

                    b.Property<int>("CurrentPosition")
                        .HasColumnType("integer")
                        .HasColumnName("currentPosition");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datetime");

                    b.Property<Guid>("PreviousLogId")
                        .HasColumnType("uuid")
                        .HasColumnName("previousLogId");

                    b.Property<int>("PreviousPosition")
                        .HasColumnType("integer")
                        .HasColumnName("previousPosition");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15, 7)")
                        .HasColumnName("price");

                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbol");

                    b.HasKey("Id");

                    b.HasIndex("StrategyId");

                    // The unique index lets each previous log id be followed by only one log per
                    // strategy and symbol, so the change logs form a single chain for each pair.
                    b.HasIndex("PreviousLogId", "StrategyId", "Symbol")
                        .IsUnique();

                    b.ToTable("positionChangeLog", (string)null);
                });

            // Id has no column name set, so the column stays Id, which strategySignal.Id and the
            // other strategy foreign keys point to.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<int>("BarInterval")
                        .HasColumnType("integer")
                        .HasColumnName("barInterval");

                    b.Property<string>("BarType")
                        .IsRequired()
                        .HasMaxLength(7)
                        .HasColumnType("character varying(7)")
                        .HasColumnName("barType");

                    b.Property<string>("Currency")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("character varying(3)")
                        .HasColumnName("currency");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasMaxLength(3000)
                        .HasColumnType("character varying(3000)")
                        .HasColumnName("description");

                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("character varying(200)")
                        .HasColumnName("displayName");

                    // Contract roll and upload default to enabled and trading and subscription to
                    // disabled when an insert leaves them out.
                    b.Property<bool>("EnableContractRoll")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(true)
                        .HasColumnName("enableContractRoll");

                    b.Property<bool>("EnableSubscription")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("enableSubscription");

                    b.Property<bool>("EnableTrading")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("enableTrading");

                    b.Property<bool>("EnableUpload")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(true)
                        .HasColumnName("enableUpload");

                    b.Property<decimal>("InitialCapital")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("initialCapital");

                    b.Property<int>("MaxPosition")
                        .HasColumnType("integer")
                        .HasColumnName("maxPosition");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("character varying(200)")
                        .HasColumnName("name");

                    b.Property<string>("SymbolRoot")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbolRoot");

                    b.Property<string>("TradingSymbolRoots")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("tradingSymbolRoots");

                    b.Property<DateTime>("UpdatedDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("updatedDatetime");

                    b.Property<string>("UserAccount")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("userAccount");

                    b.HasKey("Id");

                    b.HasIndex("SymbolRoot");

                    b.HasIndex("UserAccount");

                    // A strategy name must be unique per user account, while different users may
                    // reuse the same name.
                    b.HasIndex("Name", "UserAccount")
                        .IsUnique();

                    b.ToTable("strategy", (string)null);
                });

            // Id has no identity here because it is copied from the owning strategy's Id.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategySignalEntity", b =>
                {
                    b.Property<int>("Id")
                        .HasColumnType("integer");

                    b.Property<DateTime>("FileWriteDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("fileWriteDatetime");

                    b.Property<DateTime>("KbarDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("kbarDatetime");

                    b.Property<int>("Position")
                        .HasColumnType("integer")
                        .HasColumnName("position");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15, 7)")
                        .HasColumnName("price");

                    b.Property<DateTime>("ServerDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("serverDatetime");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbol");

                    b.HasKey("Id");

                    b.ToTable("strategySignal", (string)null);
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyTagEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    b.Property<string>("TagName")
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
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

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("Id"));

                    // Defaults to -1 when not supplied on insert.
                    b.Property<int>("ArchivedGroupId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer")
                        .HasDefaultValue(-1)
                        .HasColumnName("archivedGroupId");

                    b.Property<string>("Bs")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("character varying(1)")
                        .HasColumnName("bs");

                    b.Property<decimal>("Commission")
                        .HasColumnType("decimal(15, 5)")
                        .HasColumnName("commission");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datetime");

                    b.Property<long>("InternalOrderId")
                        .HasColumnType("bigint")
                        .HasColumnName("internalOrderId");

                    b.Property<string>("PositionType")
                        .IsRequired()
                        .HasMaxLength(1)
                        .HasColumnType("character varying(1)")
                        .HasColumnName("positionType");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("integer")
                        .HasColumnName("qty");

                    b.Property<bool>("Simulated")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("simulated");

                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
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
                        .HasColumnType("character varying(128)")
                        .HasColumnName("account");

                    b.Property<bool>("EnableLogin")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(true)
                        .HasColumnName("enableLogin");

                    b.Property<bool>("EnableUpload")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(true)
                        .HasColumnName("enableUpload");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("name");

                    b.Property<string>("Password")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("password");

                    // This column has no explicit column name, so it keeps the property name
                    // ReadableStrategies.
                    b.Property<string>("ReadableStrategies")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("Role")
                        .IsRequired()
                        .HasMaxLength(14)
                        .HasColumnType("character varying(14)")
                        .HasColumnName("role");

                    b.HasKey("Id");

                    b.ToTable("user", (string)null);
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    // Restrict keeps a market hours row from being deleted while any instrument
                    // still names it.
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
                    // Restrict blocks deleting an instrument that strategies still use, whereas
                    // deleting a user cascades and removes that user's strategies.
                    b.HasOne("StrategyCenter.Core.Domain.InstrumentEntity", "Instrument")
                        .WithMany("Strategies")
                        .HasForeignKey("SymbolRoot")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // The cascade from user reaches strategies, but it fails while a strategy
                    // still has transactions or a signal, since those two links use NoAction.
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
                    // One-to-one with the foreign key on the signal's own Id; NoAction means the
                    // signal row is not removed when its strategy is deleted and must be deleted
                    // first.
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
                    // Unlike orders and portfolios, transactions do not cascade, so a strategy
                    // with transactions cannot be deleted until they are removed.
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

                    // Marked required for the model, but the database does not force a strategy to
                    // have a signal row, so a strategy can load with no signal.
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
