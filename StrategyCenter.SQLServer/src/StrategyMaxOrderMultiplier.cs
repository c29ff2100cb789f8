/*
 * Adds an integer maxOrderMultiplier column to the strategy table and describes the whole entity
 * model as it stands once that column exists. Up creates the column as NOT NULL with a default of
 * 3, and Down drops it again. BuildTargetModel rebuilds every entity, column, key, index and
 * relationship of SqlDbContext, naming entities by string rather than by CLR type. The two
 * attributes tie the class to SqlDbContext and give it the migration id. The three methods share
 * no state; EF Core calls Up or Down when the database moves across this migration.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    /// <summary>
    /// Binds the migration to SqlDbContext, so the migration tools list and apply it only for that
    /// context. The id in the Migration attribute below starts with a timestamp, and EF Core
    /// applies migrations in the sorted order of these ids.
    /// </summary>
    [DbContext(typeof(SqlDbContext))]
    [Migration("20241226154503_StrategyMaxOrderMultiplier")]
    public class StrategyMaxOrderMultiplier : Migration
    {
        /// <summary>
        /// The column is NOT NULL, so SQL Server could not add it to a strategy table that already
        /// has rows unless there is a value to fill in. The default of 3 gives every existing
        /// strategy a multiplier of 3. It also stays on the column as the value for later inserts
        /// that leave it out.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<int>(
                name: "maxOrderMultiplier",
                table: "strategy",
                type: "int",
                nullable: false,
                defaultValue: 3);
        }

        /// <summary>
        /// Reverses Up by dropping the column together with its data. Any multiplier other than 3
        /// is lost, and running Up again afterwards sets every row back to 3.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "maxOrderMultiplier",
                table: "strategy");
        }

        /// <summary>
        /// Describes the model the database matches after Up has run. It must stay in step with Up:
        /// the strategy entity here carries MaxOrderMultiplier with the same type, column name and
        /// default of 3 that Up creates.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the model-wide value-generation strategy for integer keys.
            // This is why the integer keys below that are marked as generated on add get
            // database-assigned values.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Audit rows are keyed by a Guid. Id carries no ValueGeneratedOnAdd here, so the model
            // does not mark it as generated on insert, and the value comes from the entity itself.
            modelBuilder.Entity("StrategyCenter.Core.Domain.AuditLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("id");

                    // Action holds at most 6 characters. HasMaxLength and the nvarchar(6) column
                    // type state the same bound, and SQL Server rejects a longer value on save
                    // rather than shortening it.
                    b.Property<string>("Action")
                        .IsRequired()
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)")
                        .HasColumnName("action");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("datetime");

                    // NewValue and OldValue are nvarchar(max), so they have no length bound.
                    // IsRequired makes both NOT NULL, so every audit row needs a non-null string
                    // in each.
                    b.Property<string>("NewValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("newValue");

                    b.Property<string>("OldValue")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("oldValue");

                    // RecordId is a string of up to 300 characters, not a typed key, and no
                    // relationship is declared for it below. The database therefore checks nothing
                    // about which row it refers to.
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

                    // A null schema keeps the table in the database's default schema. The
                    // lowercase table names given in ToTable differ from the entity class names,
                    // and raw SQL must use these table names.
                    b.ToTable("auditLog", (string)null);
                });

            // The composite key set below allows one row per symbol root and previous contract
            // month. Neither key part has IsRequired, but as key columns both are still NOT NULL.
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

                    // NextContractMonth is not part of the key. Several rules for one symbol root
                    // may therefore name the same next month, as long as their previous months
                    // differ.
                    b.Property<string>("NextContractMonth")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("nextContractMonth");

                    // Both prices are decimal(15,5), allowing up to 10 digits before the point and
                    // 5 after: 1234567890.12345 fits and 12345678901 does not. Because both are
                    // nullable, a rule can be stored with either price absent.
                    b.Property<decimal?>("NextContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("nextContractPrice");

                    b.Property<decimal?>("PreviousContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("previousContractPrice");

                    b.Property<DateTime>("ScheduleDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("scheduleDatetime");

                    // Triggered has a database default of false and is marked generated on add. EF
                    // Core leaves a bool that still holds false out of the INSERT, and the default
                    // supplies the same false, so new rows start with the flag off either way.
                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("triggered")
                        .HasDefaultValue(false);

                    // TriggeredDatetime is nullable and can stay NULL. The model does not tie this
                    // column to the Triggered flag.
                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("triggeredDatetime");

                    // The key order is SymbolRoot, then PreviousContractMonth. Inserting a second
                    // rule with the same pair fails with a primary-key violation.
                    b.HasKey("SymbolRoot", "PreviousContractMonth");

                    b.ToTable("contractRollRule", (string)null);
                });

            // Keyed by symbol root and contract month, so each contract month of a root has at
            // most one settlement rule. It uses the same Triggered default and nullable trigger
            // time as the roll rules.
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

                    // SettlementPrice is a nullable decimal(15,5), so a rule can be saved without
                    // a price.
                    b.Property<decimal?>("SettlementPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("settlementPrice");

                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("triggered")
                        .HasDefaultValue(false);

                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("triggeredDatetime");

                    b.HasKey("SymbolRoot", "ContractMonth");

                    b.ToTable("contractSettlementRule", (string)null);
                });

            // Event rows, like audit rows, use a Guid key that is not marked as generated on add.
            // Every bounded string column below is IsRequired, so each event must fill all of
            // them, within 300 characters for Data and 500 for Description.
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

                    // EventLevel, EventName and IpAddress are capped at 7, 29 and 20 characters. A
                    // longer value fails the save with a truncation error rather than being cut.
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

                    // RequestId is a plain Guid column with no index and no uniqueness, so many
                    // events may share one request id.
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

            // The CLR property Id is stored in a column named symbolRoot, which strategies
            // reference through their SymbolRoot foreign key. It is the primary key, so each
            // symbol root has exactly one instrument row.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbolRoot");

                    // AvailableContracts and TradingSymbolRoots are unbounded nvarchar(max)
                    // columns. The model treats each as a single text value and imposes no
                    // structure on it.
                    b.Property<string>("AvailableContracts")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("availableContracts");

                    // BigPointValue defaults to 1 in the database and is marked generated on add.
                    // EF Core omits it from the INSERT while it holds decimal 0, so an instrument
                    // saved with 0 gets 1, while a value such as 50 is written as given.
                    // decimal(10,3) allows up to 7 digits before the point.
                    b.Property<decimal>("BigPointValue")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("decimal(10, 3)")
                        .HasColumnName("bigPointValue")
                        .HasDefaultValue(1m);

                    // Commission is decimal(15,5), giving 10 digits before the point.
                    // InitialCapital and Margin are decimal(15,3), giving 12.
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

                    // Both flags default to false and are marked generated on add. A new
                    // instrument therefore has display and trading off unless they are set to
                    // true.
                    b.Property<bool>("EnableDisplay")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("enableDisplay")
                        .HasDefaultValue(false);

                    b.Property<bool>("EnableTrading")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("enableTrading")
                        .HasDefaultValue(false);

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

                    // MarketHoursName has a column type but no HasMaxLength. Its nvarchar(64)
                    // matches the nvarchar(64) name key of marketHours, and SQL Server needs the
                    // foreign-key column and the key it references to share the same type and
                    // length.
                    b.Property<string>("MarketHoursName")
                        .IsRequired()
                        .HasColumnType("nvarchar(64)")
                        .HasColumnName("marketHoursName");

                    b.Property<int>("NumOfDisplayContracts")
                        .HasColumnType("int")
                        .HasColumnName("numOfDisplayContracts");

                    // PriceTick works like BigPointValue: its database default is 1, and it is
                    // omitted from the INSERT while it is 0, so a tick saved as 0 becomes 1.
                    // decimal(12,5) gives 7 digits before the point and 5 after, so a tick as
                    // small as 0.00001 fits.
                    b.Property<decimal>("PriceTick")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("decimal(12, 5)")
                        .HasColumnName("priceTick")
                        .HasDefaultValue(1m);

                    // SlippagePoint is decimal(6,3), so its largest magnitude is 999.999.
                    b.Property<decimal>("SlippagePoint")
                        .HasColumnType("decimal(6, 3)")
                        .HasColumnName("slippagePoint");

                    b.Property<string>("TradingSymbolRoots")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("tradingSymbolRoots");

                    b.Property<DateTime>("UpdatedDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("updatedDatetime");

                    b.HasKey("Id");

                    // Index on the foreign-key column to marketHours. Lookups of instruments by
                    // market hours, and the Restrict check when a market-hours row is deleted, can
                    // use it.
                    b.HasIndex("MarketHoursName");

                    b.ToTable("instrument", (string)null);
                });

            // Internal orders use a bigint IDENTITY key. ValueGeneratedOnAdd together with
            // UseIdentityColumn makes SQL Server assign Id on insert, and EF Core reads the value
            // back after SaveChanges.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Bs and PositionType each store a single required character. The model does
                    // not restrict which characters are allowed.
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

                    // OrderType allows 10 characters and TimeInForce allows 3. Both are NOT NULL.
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

                    // Price is decimal(15,7), giving 8 digits before the point and 7 after. That
                    // is finer than the 5 places used for the roll and settlement prices.
                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("int")
                        .HasColumnName("qty");

                    // Status is the only string here without IsRequired, so an order can be stored
                    // with no status.
                    b.Property<string>("Status")
                        .HasMaxLength(24)
                        .HasColumnType("nvarchar(24)")
                        .HasColumnName("status");

                    // StrategyId is the required foreign key to strategy declared further down,
                    // with cascade delete, and the index below backs it.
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

            // The market-hours CLR Id is stored in a column called name. This is the nvarchar(64)
            // key that instrument.marketHoursName references.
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

                    // TradingSessions is unbounded text, and Timezone takes up to 50 characters.
                    // The model does not check the content of either.
                    b.Property<string>("TradingSessions")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("tradingSessions");

                    b.HasKey("Id");

                    b.ToTable("marketHours", (string)null);
                });

            // Orders have the same columns, key, index and cascade rule as internal orders, but
            // they live in a separate table, so a row in one table does not appear in the other.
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

                    // order is a reserved word in SQL. EF Core's SQL Server provider wraps
                    // identifiers in brackets, so any raw SQL against this table must write
                    // [order] the same way.
                    b.ToTable("order", (string)null);
                });

            // Performance rows are keyed by strategy and period, where the period is up to 11
            // characters. Each strategy has at most one row per period, and a second insert for
            // the same pair fails, so a change to that period has to update the existing row.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<string>("Period")
                        .HasMaxLength(11)
                        .HasColumnType("nvarchar(11)")
                        .HasColumnName("period");

                    // Most amounts in this table use decimal(20,5), giving 15 digits before the
                    // point. The ratios use narrower types, such as decimal(12,3) for
                    // MaxDrawdownRatio and ReturnOnInvestment.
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

                    // The count columns are NOT NULL ints with no database default and no
                    // generation. EF Core therefore always writes their values, 0 included.
                    b.Property<int>("MaxConsecutiveLossTrades")
                        .HasColumnType("int")
                        .HasColumnName("maxConsecutiveLossTrades");

                    b.Property<int>("MaxConsecutiveWinTrades")
                        .HasColumnType("int")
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

                    // These two datetime columns are the only nullable ones in this table, so a
                    // row can leave either time unset.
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

                    // ProfitFactor is decimal(10,3), so its largest magnitude is 9999999.999.
                    // WinRate is decimal(6,3), so its largest magnitude is 999.999.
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

            // Portfolio rows are keyed by strategy and timestamp, giving one row per strategy per
            // exact datetime2 value. A second row with the same pair is rejected.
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

                    // The unrealized columns are spelled dailyUnRealizedPnl and unRealizedPnl,
                    // with a capital R that the property names lack. Raw SQL must use the column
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

            // Position change rows have a Guid key that is not generated on add. Each row stores
            // another entry's Guid in PreviousLogId, which is NOT NULL but has no foreign key, so
            // the database does not check that the referenced entry exists.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("id");

                    // Archived defaults to false and is omitted from the INSERT while it is false,
                    // so new entries start unarchived.
                    b.Property<bool>("Archived")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("archived")
                        .HasDefaultValue(false);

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

                    // Because of this unique index, no two entries for the same strategy and
                    // symbol may name the same PreviousLogId, and a second such insert fails with
                    // a duplicate-key error. The separate StrategyId index above backs the foreign
                    // key.
                    b.HasIndex("PreviousLogId", "StrategyId", "Symbol")
                        .IsUnique();

                    b.ToTable("positionChangeLog", (string)null);
                });

            // Strategy Id has no HasColumnName, so its column is named Id, unlike the lowercase
            // columns elsewhere. UseIdentityColumn makes it an int IDENTITY that SQL Server
            // assigns.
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

                    // EnableContractRoll and EnableUpload default to true in the database, while
                    // the other strategy flags default to false. All of them are marked generated
                    // on add, so the database default can fill them on insert.
                    b.Property<bool>("EnableContractRoll")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("enableContractRoll")
                        .HasDefaultValue(true);

                    b.Property<bool>("EnableSubscription")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("enableSubscription")
                        .HasDefaultValue(false);

                    b.Property<bool>("EnableTrading")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("enableTrading")
                        .HasDefaultValue(false);

                    b.Property<bool>("EnableUpload")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("enableUpload")
                        .HasDefaultValue(true);

                    // InitialCapital is decimal(15,3), the same type as the instrument column of
                    // that name.
                    b.Property<decimal>("InitialCapital")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("initialCapital");

                    // This is the column Up adds: an int that is NOT NULL because it is a value
                    // type, with a database default of 3, marked generated on add. EF Core omits
                    // an int holding 0 from the INSERT, so a strategy saved with 0 gets 3, while
                    // one saved with 5 keeps 5. Up and this entry must keep the same name and
                    // default.
                    b.Property<int>("MaxOrderMultiplier")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("maxOrderMultiplier")
                        .HasDefaultValue(3);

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
                        .HasColumnName("recommended")
                        .HasDefaultValue(false);

                    // SymbolRoot is the required foreign key to instrument.symbolRoot, and its
                    // nvarchar(30) matches that key.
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

                    // UserAccount is the required foreign key to user.account, with nvarchar(128)
                    // on both sides.
                    b.Property<string>("UserAccount")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("userAccount");

                    b.HasKey("Id");

                    b.HasIndex("SymbolRoot");

                    b.HasIndex("UserAccount");

                    // With the unique index on Name and UserAccount, two users may each own a
                    // strategy with the same name, but one user cannot own two strategies with the
                    // same name. The single-column indexes on SymbolRoot and UserAccount back the
                    // two foreign keys.
                    b.HasIndex("Name", "UserAccount")
                        .IsUnique();

                    b.ToTable("strategy", (string)null);
                });

            // A signal's Id is not generated because it is both the primary key and the foreign
            // key to strategy declared below. A signal row therefore takes the Id of its strategy,
            // and each strategy has at most one signal.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategySignalEntity", b =>
                {
                    b.Property<int>("Id")
                        .HasColumnType("int");

                    b.Property<DateTime>("FileWriteDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("fileWriteDatetime");

                    // KbarDatetime, ServerDatetime and FileWriteDatetime are all NOT NULL
                    // datetime2 columns, so each signal row carries all three times.
                    b.Property<DateTime>("KbarDatetime")
                        .HasColumnType("datetime2")
                        .HasColumnName("kbarDatetime");

                    b.Property<int>("Position")
                        .HasColumnType("int")
                        .HasColumnName("position");

                    // Price is decimal(15,7), the same precision as order prices.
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

            // Tags are keyed by strategy and tag name, so a strategy can carry a given tag name
            // only once, while the same name can appear on other strategies.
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

            // Transactions use a bigint IDENTITY key, like the orders.
            modelBuilder.Entity("StrategyCenter.Core.Domain.TransactionEntity", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // ArchivedGroupId has a database default of -1 and is marked generated on add,
                    // so EF Core omits it while it holds 0. A transaction saved with 0 gets -1,
                    // and one saved with 7 keeps 7.
                    b.Property<int>("ArchivedGroupId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("archivedGroupId")
                        .HasDefaultValue(-1);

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

                    // InternalOrderId is a NOT NULL bigint, the same type as the internal order
                    // key. No relationship is declared for it, so the database does not check it
                    // against internalOrder.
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

                    // Simulated defaults to false and is omitted from the INSERT while it is
                    // false.
                    b.Property<bool>("Simulated")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("simulated")
                        .HasDefaultValue(false);

                    b.Property<int>("StrategyId")
                        .HasColumnType("int")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("symbol");

                    // Tax is decimal(15,5), like Commission above and the instrument commission.
                    b.Property<decimal>("Tax")
                        .HasColumnType("decimal(15, 5)")
                        .HasColumnName("tax");

                    b.HasKey("Id");

                    b.HasIndex("StrategyId");

                    b.ToTable("transaction", (string)null);
                });

            // The user's CLR Id is stored in the account column, an nvarchar(128) that
            // strategy.userAccount references.
            modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)")
                        .HasColumnName("account");

                    b.Property<bool>("EnableLogin")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("enableLogin")
                        .HasDefaultValue(true);

                    b.Property<bool>("EnableUpload")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("enableUpload")
                        .HasDefaultValue(true);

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

                    // ReadableStrategies has no HasColumnName, so its column keeps the property
                    // name ReadableStrategies, and it is unbounded text.
                    b.Property<string>("ReadableStrategies")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Role allows up to 14 characters.
                    b.Property<string>("Role")
                        .IsRequired()
                        .HasMaxLength(14)
                        .HasColumnType("nvarchar(14)")
                        .HasColumnName("role");

                    b.HasKey("Id");

                    b.ToTable("user", (string)null);
                });

            // The relationship section reopens entities already defined above. Every instrument
            // requires a market-hours row, and Restrict makes the database refuse to delete market
            // hours that any instrument still uses.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.MarketHoursEntity", "MarketHours")
                        .WithMany("Instruments")
                        .HasForeignKey("MarketHoursName")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("MarketHours");
                });

            // Deleting a strategy cascades in the database to its internal orders.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("InternalOrders")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // Orders also cascade when their strategy is deleted.
            modelBuilder.Entity("StrategyCenter.Core.Domain.OrderEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("Orders")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // Performance rows cascade on strategy delete too, as do the portfolio,
            // position-change and tag rows below.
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

            // Every strategy needs both an instrument and a user. Instrument uses Restrict, so an
            // instrument that still has strategies cannot be deleted. User uses Cascade, so
            // deleting a user deletes that user's strategies, and that delete then cascades to
            // their orders, internal orders, performance, portfolio, position-change and tag rows.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.InstrumentEntity", "Instrument")
                        .WithMany("Strategies")
                        .HasForeignKey("SymbolRoot")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("StrategyCenter.Core.Domain.UserEntity", "User")
                        .WithMany("Strategies")
                        .HasForeignKey("UserAccount")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Instrument");

                    b.Navigation("User");
                });

            // WithOne, together with HasForeignKey on the signal's Id, makes this a one-to-one
            // link that shares the primary key. With NoAction the database does not remove the
            // signal, so deleting a strategy that still has one is rejected until the signal row
            // is deleted first.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategySignalEntity", b =>
                {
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

            // Transactions also use NoAction. A strategy with transactions cannot be deleted in
            // the database until they are removed, and neither can a user whose strategies have
            // any.
            modelBuilder.Entity("StrategyCenter.Core.Domain.TransactionEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("Transactions")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // These blocks name the principal-side navigations that pair with the HasOne calls
            // above: market hours list their instruments, and instruments and users list their
            // strategies.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.Navigation("Strategies");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
                {
                    b.Navigation("Instruments");
                });

            // The strategy collection navigations match each WithMany above. StrategySignal is the
            // single navigation from WithOne and is marked required on this side, so the model
            // expects every strategy to have a signal.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    b.Navigation("InternalOrders");

                    b.Navigation("Orders");

                    b.Navigation("PerformanceOverviews");

                    b.Navigation("Portfolios");

                    b.Navigation("PositionChangeLogs");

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
