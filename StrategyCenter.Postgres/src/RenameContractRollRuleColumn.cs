/*
 * Renames one column of the contractRollRule table and records the complete entity model that
 * results, for EF Core migrations against PostgreSQL through Npgsql. Up turns settlementPrice into
 * previousContractPrice and Down turns it back. Only the name changes, so applying and then
 * reverting the step keeps every stored value. BuildTargetModel is never run against the database.
 * EF Core reads it as the model after this step and compares the next model change with it to work
 * out what a later migration must do. Its entity blocks run in three passes: columns, keys and
 * indexes first, then relationships, then navigations on the principal side.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using StrategyCenter.Infrastructure.Persistence;

#nullable disable

namespace StrategyCenter.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(SqlDbContext))]
    [Migration("20240819081911_RenameContractRollRuleColumn")]
    public class RenameContractRollRuleColumn : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming keeps every stored price in place, where dropping and adding a column would
            // lose them; Npgsql emits this as ALTER TABLE ... RENAME COLUMN. The new name matches
            // the column name given to PreviousContractPrice in the contractRollRule block of
            // BuildTargetModel, so if either one changes, the other must change with it.
            migrationBuilder.RenameColumn(
                name: "settlementPrice",
                table: "contractRollRule",
                newName: "previousContractPrice");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up exactly: the old name returns on the same table with the data untouched.
            // The contractSettlementRule table keeps its own settlementPrice column throughout,
            // because both calls name only contractRollRule.
            migrationBuilder.RenameColumn(
                name: "previousContractPrice",
                table: "contractRollRule",
                newName: "settlementPrice");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide annotations. The 63 is the PostgreSQL identifier limit; EF Core shortens
            // the names it generates for keys, indexes and foreign keys to fit within it.
            // ProductVersion only records which EF Core release produced this model and adds
            // nothing to the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.7")
                .HasAnnotation("Relational:MaxIdentifierLength", 63);

            // Sets identity columns created BY DEFAULT as the model's value-generation strategy.
            // Generated keys then come from the database, while an INSERT that supplies its own
            // value is still accepted. The Id keys of internalOrder, order, strategy and
            // transaction repeat this setting explicitly further down.
            NpgsqlModelBuilderExtensions.UseIdentityByDefaultColumns(modelBuilder);

            // Entities are named by string, not by CLR type, so this snapshot still compiles after
            // the domain classes change. In the audit log the key is a uuid and no value
            // generation is configured for it in this model.
            modelBuilder.Entity("StrategyCenter.Core.Domain.AuditLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uuid")
                        .HasColumnName("id");

                    // varchar(6) caps the action text at six characters. PostgreSQL rejects a
                    // longer string with an error instead of cutting it, so any new action value
                    // must fit.
                    b.Property<string>("Action")
                        .IsRequired()
                        .HasMaxLength(6)
                        .HasColumnType("character varying(6)")
                        .HasColumnName("action");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datetime");

                    // text has no length limit. IsRequired makes both value columns NOT NULL, so
                    // the database refuses a null old or new value.
                    b.Property<string>("NewValue")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("newValue");

                    b.Property<string>("OldValue")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("oldValue");

                    // The record id is kept as text rather than a typed key. Any id written here
                    // must fit in 300 characters.
                    b.Property<string>("RecordId")
                        .IsRequired()
                        .HasMaxLength(300)
                        .HasColumnType("character varying(300)")
                        .HasColumnName("recordId");

                    // The table name column allows 64 characters, one more than the PostgreSQL
                    // identifier limit set at the top of the model.
                    b.Property<string>("TableName")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("character varying(64)")
                        .HasColumnName("tableName");

                    // A single uuid key; no other index exists on auditLog in this model.
                    b.HasKey("Id");

                    // The null schema argument leaves the schema unset, so the table is created in
                    // the connection's default schema. The same holds for every ToTable call
                    // below.
                    b.ToTable("auditLog", (string)null);
                });

            // The table that Up and Down act on. Its PreviousContractPrice property below shows
            // the state after the rename.
            modelBuilder.Entity("StrategyCenter.Core.Domain.ContractRollRuleEntity", b =>
                {
                    // SymbolRoot and PreviousContractMonth are not marked IsRequired, but as parts
                    // of the primary key declared at the end of this block, their columns are NOT
                    // NULL all the same.
                    b.Property<string>("SymbolRoot")
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbolRoot");

                    b.Property<string>("PreviousContractMonth")
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("previousContractMonth");

                    // The only required non-key string here. A rule cannot be saved without a next
                    // contract month of at most 10 characters, the same length as the key month.
                    b.Property<string>("NextContractMonth")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("nextContractMonth");

                    // decimal(15,5) allows 15 digits, 5 after the point, so at most 10 before it.
                    // For example, 12345.123456 is stored rounded to 12345.12346, while
                    // 12345678901 (11 integer digits) is rejected with a numeric overflow.
                    // decimal? makes the column nullable.
                    b.Property<decimal?>("NextContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("nextContractPrice");

                    // The renamed column: property and column now share the name
                    // previousContractPrice. Its decimal(15,5) type is the one the settlementPrice
                    // column already had, because RenameColumn changes only the name.
                    b.Property<decimal?>("PreviousContractPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("previousContractPrice");

                    // timestamp with time zone stores an absolute instant. PostgreSQL keeps it
                    // internally in UTC and converts it to the session time zone only when shown
                    // as text.
                    b.Property<DateTime>("ScheduleDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("scheduleDatetime");

                    // With ValueGeneratedOnAdd and a database default, EF Core leaves the column
                    // out of an INSERT while the property still holds its CLR default, and the
                    // database default fills it. For a bool whose default is false, both paths
                    // store false, so a new rule starts as not triggered.
                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("triggered");

                    // Nullable, unlike ScheduleDatetime, so a rule row can exist with no triggered
                    // time stored.
                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("triggeredDatetime");

                    // Composite primary key: at most one rule per pair of symbol root and previous
                    // contract month. Two rules for the same root with different previous months
                    // can coexist, but a second insert repeating an existing pair fails.
                    b.HasKey("SymbolRoot", "PreviousContractMonth");

                    b.ToTable("contractRollRule", (string)null);
                });

            // Same shape as contractRollRule, but keyed on a single contract month. This table
            // still holds a column named settlementPrice, which the rename above does not touch.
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

                    // Keeps the name settlementPrice and the same decimal(15,5) range as the
                    // contract roll prices: 10 integer digits and 5 decimals, nullable.
                    b.Property<decimal?>("SettlementPrice")
                        .HasColumnType("decimal(15,5)")
                        .HasColumnName("settlementPrice");

                    // Same insert rule as contractRollRule.triggered: a property left at false is
                    // omitted, and the database default false is stored.
                    b.Property<bool>("Triggered")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(false)
                        .HasColumnName("triggered");

                    b.Property<DateTime?>("TriggeredDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("triggeredDatetime");

                    // One settlement rule per symbol root and contract month; both key columns are
                    // NOT NULL because they form the key.
                    b.HasKey("SymbolRoot", "ContractMonth");

                    b.ToTable("contractSettlementRule", (string)null);
                });

            // Each string column here is required and length-capped. A value longer than its cap
            // is refused by PostgreSQL rather than shortened.
            modelBuilder.Entity("StrategyCenter.Core.Domain.EventLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uuid")
                        .HasColumnName("id");

                    // data and description are capped at 300 and 500 characters, so longer event
                    // text must be shortened before saving.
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

                    // eventLevel allows 7 characters and eventName 29. Any new level or event name
                    // must stay within these limits, or inserts fail.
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

                    // Stored as plain text of at most 20 characters, with no network address type.
                    b.Property<string>("IpAddress")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("character varying(20)")
                        .HasColumnName("ipAddress");

                    // Not a key and not uniquely indexed, so several event rows can carry the same
                    // request id.
                    b.Property<Guid>("RequestId")
                        .HasColumnType("uuid")
                        .HasColumnName("requestId");

                    // source is capped at 64 characters and userAccount at 128. The 128 matches
                    // the user.account key length, though no foreign key links them.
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

                    // The uuid Id is the only key and the table has no secondary index in this
                    // model.
                    b.HasKey("Id");

                    b.ToTable("eventLog", (string)null);
                });

            // The CLR key Id is stored in a column named symbolRoot, so SQL must use that column
            // name. strategy.symbolRoot refers to this key through the relationship configured
            // later.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbolRoot");

                    // A required text column with no length cap.
                    b.Property<string>("AvailableContracts")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("availableContracts");

                    // decimal(10,3) holds values up to 9999999.999. If the property is still 0 on
                    // insert, EF Core omits the column and the database stores 1.000; any other
                    // value is written as given.
                    b.Property<decimal>("BigPointValue")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("decimal(10, 3)")
                        .HasDefaultValue(1m)
                        .HasColumnName("bigPointValue");

                    // Five decimals, matching the commission column of the transaction table.
                    b.Property<decimal>("Commission")
                        .HasColumnType("decimal(15, 5)")
                        .HasColumnName("commission");

                    // At most three characters, the same width as strategy.currency.
                    b.Property<string>("Currency")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("character varying(3)")
                        .HasColumnName("currency");

                    // Optional, unlike the other strings here, and 10 characters wide, like the
                    // contract month columns of the rule tables.
                    b.Property<string>("CurrentContractMonth")
                        .HasMaxLength(10)
                        .HasColumnType("character varying(10)")
                        .HasColumnName("currentContractMonth");

                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("displayName");

                    // EnableDisplay and EnableTrading both default to false; a property left at
                    // false on insert is omitted and the database stores false.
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

                    // decimal(15,3) gives 12 integer digits and 3 decimals, the same as margin and
                    // strategy.initialCapital.
                    b.Property<decimal>("InitialCapital")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("initialCapital");

                    b.Property<decimal>("Margin")
                        .HasColumnType("decimal(15, 3)")
                        .HasColumnName("margin");

                    // Foreign key to marketHours.name. Its varchar(64) type matches the principal
                    // key column, and IsRequired plus the required relationship make it NOT NULL.
                    b.Property<string>("MarketHoursName")
                        .IsRequired()
                        .HasColumnType("character varying(64)")
                        .HasColumnName("marketHoursName");

                    // A plain integer with no default, so EF Core writes whatever the property
                    // holds, including 0.
                    b.Property<int>("NumOfDisplayContracts")
                        .HasColumnType("integer")
                        .HasColumnName("numOfDisplayContracts");

                    // decimal(12,5) holds up to 9999999.99999. For example, 0.25 is stored as
                    // 0.25000. When the property is still 0 on insert, the column is omitted and
                    // the database writes 1.
                    b.Property<decimal>("PriceTick")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("decimal(12, 5)")
                        .HasDefaultValue(1m)
                        .HasColumnName("priceTick");

                    // decimal(6,3) tops out at 999.999, so a larger slippage value is rejected.
                    b.Property<decimal>("SlippagePoint")
                        .HasColumnType("decimal(6, 3)")
                        .HasColumnName("slippagePoint");

                    b.Property<DateTime>("UpdatedDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("updatedDatetime");

                    // The key is the symbol root string itself, not a generated number.
                    b.HasKey("Id");

                    // Index on the foreign key column. It serves joins to marketHours and the
                    // restrict check when a market hours row is deleted.
                    b.HasIndex("MarketHoursName");

                    b.ToTable("instrument", (string)null);
                });

            // Column for column the same as the order table below, stored separately in
            // internalOrder with its own identity sequence.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    // bigint key generated by the database on insert; the call below makes it an
                    // identity column created BY DEFAULT.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("Id"));

                    // A single character; PositionType has the same width.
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

                    // Order type text capped at 10 characters and required.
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

                    // decimal(15,7) keeps seven decimals and 8 integer digits, two decimals finer
                    // than the decimal(15,5) price columns of the rule tables.
                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("integer")
                        .HasColumnName("qty");

                    // Not required, so status may be null. A status longer than 24 characters is
                    // rejected.
                    b.Property<string>("Status")
                        .HasMaxLength(24)
                        .HasColumnType("character varying(24)")
                        .HasColumnName("status");

                    // Foreign key to strategy.Id, indexed below and cascaded on delete through the
                    // relationship configured later.
                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbol");

                    // At most three characters and required.
                    b.Property<string>("TimeInForce")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("character varying(3)")
                        .HasColumnName("timeInForce");

                    // Key on the identity column only; nothing stops two rows with identical
                    // content.
                    b.HasKey("Id");

                    // Index on the foreign key, used for lookups by strategy and by the cascade
                    // delete from strategy.
                    b.HasIndex("StrategyId");

                    b.ToTable("internalOrder", (string)null);
                });

            // The CLR key Id is stored in a column called name. instrument.marketHoursName points
            // to it.
            modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(64)
                        .HasColumnType("character varying(64)")
                        .HasColumnName("name");

                    // The time zone text is capped at 50 characters.
                    b.Property<string>("Timezone")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("character varying(50)")
                        .HasColumnName("timezone");

                    // A required text column with no length cap.
                    b.Property<string>("TradingSessions")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("tradingSessions");

                    // Keyed by the name string; a second row with the same name is rejected.
                    b.HasKey("Id");

                    b.ToTable("marketHours", (string)null);
                });

            // Same columns, types and limits as internalOrder, kept in a separate table with its
            // own identity sequence.
            modelBuilder.Entity("StrategyCenter.Core.Domain.OrderEntity", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    // Identity BY DEFAULT: an explicit Id in an INSERT is accepted, and otherwise
                    // the sequence supplies one.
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

                    // The limits match internalOrder, so a change to one table's columns needs the
                    // matching change in the other to keep them alike.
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

                    // The same decimal(15,7) price as internalOrder.price.
                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15,7)")
                        .HasColumnName("price");

                    b.Property<int>("Qty")
                        .HasColumnType("integer")
                        .HasColumnName("qty");

                    // Nullable status of up to 24 characters, the same as internalOrder.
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

                    // Index on the foreign key to strategy.
                    b.HasIndex("StrategyId");

                    // order is a reserved word in PostgreSQL. EF Core quotes every identifier it
                    // emits, but hand-written SQL must quote this table name too.
                    b.ToTable("order", (string)null);
                });

            // Statistics rows per strategy and period. Most amounts use decimal(20,5), which gives
            // 15 integer digits and 5 decimals.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    // The period string is part of the key and limited to 11 characters.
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

                    // Counts stored as plain integers with no database default.
                    b.Property<int>("MaxConsecutiveLossTrades")
                        .HasColumnType("integer")
                        .HasColumnName("maxConsecutiveLossTrades");

                    b.Property<int>("MaxConsecutiveWinTrades")
                        .HasColumnType("integer")
                        .HasColumnName("maxConsecutiveWinTrades");

                    b.Property<decimal>("MaxDrawdown")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("maxDrawdown");

                    // Ratios use decimal(12,3): up to 999999999.999 with three decimals.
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

                    // The two extreme-point times are nullable, so a row can hold a zero maximum
                    // with no time attached.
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

                    // decimal(10,3) caps the profit factor at 9999999.999; a larger value is
                    // rejected.
                    b.Property<decimal>("ProfitFactor")
                        .HasColumnType("decimal(10,3)")
                        .HasColumnName("profitFactor");

                    b.Property<decimal>("ReturnOnInvestment")
                        .HasColumnType("decimal(12,3)")
                        .HasColumnName("returnOnInvestment");

                    b.Property<decimal>("TotalPnl")
                        .HasColumnType("decimal(20,5)")
                        .HasColumnName("totalPnl");

                    // decimal(6,3) holds up to 999.999. For example, 66.6667 is stored rounded to
                    // 66.667.
                    b.Property<decimal>("WinRate")
                        .HasColumnType("decimal(6,3)")
                        .HasColumnName("winRate");

                    // One row per strategy per period. Saving the same pair again must update the
                    // existing row, because a second insert fails.
                    b.HasKey("StrategyId", "Period");

                    b.ToTable("performanceOverview", (string)null);
                });

            // One portfolio row per strategy per instant. All amounts use decimal(15,5): 10
            // integer digits and 5 decimals.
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

                    // The column is dailyUnRealizedPnl with a capital R, unlike the property name.
                    // Quoted PostgreSQL identifiers are case-sensitive, so raw SQL must use this
                    // exact spelling, and unRealizedPnl below as well.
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

                    // Composite key of strategy id and timestamp. Two snapshots for one strategy
                    // need distinct instants.
                    b.HasKey("StrategyId", "Datetime");

                    b.ToTable("portfolio", (string)null);
                });

            // Each row records a change of position for one strategy and symbol, together with the
            // id of the row before it.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uuid")
                        .HasColumnName("id");

                    // Defaults to false; a property left at false on insert is omitted and the
                    // database stores false.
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

                    // A uuid that is not nullable and has no foreign key in this model, so the
                    // database does not check that the previous log row exists.
                    b.Property<Guid>("PreviousLogId")
                        .HasColumnType("uuid")
                        .HasColumnName("previousLogId");

                    b.Property<int>("PreviousPosition")
                        .HasColumnType("integer")
                        .HasColumnName("previousPosition");

                    // decimal(15,7), the same as the order prices.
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

                    // Keyed by the uuid Id alone.
                    b.HasKey("Id");

                    b.HasIndex("StrategyId");

                    // Unique over previous log id, strategy and symbol. For one strategy and
                    // symbol, no two rows may name the same previous log, and an insert repeating
                    // such a triple fails.
                    b.HasIndex("PreviousLogId", "StrategyId", "Symbol")
                        .IsUnique();

                    b.ToTable("positionChangeLog", (string)null);
                });

            // No column name is set for Id, so its column takes the name EF Core's conventions
            // give it.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("integer");

                    // The integer key becomes an identity column created BY DEFAULT.
                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<int>("Id"));

                    b.Property<int>("BarInterval")
                        .HasColumnType("integer")
                        .HasColumnName("barInterval");

                    // barType is capped at 7 characters and description at 3000.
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

                    // EnableContractRoll and EnableUpload default to true. While the property
                    // holds false, its CLR default, EF Core leaves the column out of the INSERT,
                    // and the database then stores true.
                    b.Property<bool>("EnableContractRoll")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("boolean")
                        .HasDefaultValue(true)
                        .HasColumnName("enableContractRoll");

                    // EnableSubscription and EnableTrading default to false, so either path on
                    // insert stores false.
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

                    // A plain integer with no default; EF Core always writes the property value.
                    b.Property<int>("MaxPosition")
                        .HasColumnType("integer")
                        .HasColumnName("maxPosition");

                    // Required and at most 200 characters. It is unique only together with the
                    // user account, per the index below.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("character varying(200)")
                        .HasColumnName("name");

                    // Foreign key to instrument.symbolRoot, with the same varchar(30) type. It is
                    // NOT NULL and indexed below.
                    b.Property<string>("SymbolRoot")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbolRoot");

                    // A required text column with no length cap.
                    b.Property<string>("TradingSymbolRoots")
                        .IsRequired()
                        .HasColumnType("text")
                        .HasColumnName("tradingSymbolRoots");

                    b.Property<DateTime>("UpdatedDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("updatedDatetime");

                    // Foreign key to user.account, with the same varchar(128) type as that key.
                    b.Property<string>("UserAccount")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("userAccount");

                    b.HasKey("Id");

                    b.HasIndex("SymbolRoot");

                    b.HasIndex("UserAccount");

                    // A strategy name may repeat across users but only once per user account. For
                    // example, the same name under two accounts is allowed, but twice under one
                    // account fails.
                    b.HasIndex("Name", "UserAccount")
                        .IsUnique();

                    b.ToTable("strategy", (string)null);
                });

            // Id has no value generation configured. Its value is the owning strategy's key,
            // because the one-to-one relationship later uses it as the foreign key.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategySignalEntity", b =>
                {
                    b.Property<int>("Id")
                        .HasColumnType("integer");

                    b.Property<DateTime>("FileWriteDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("fileWriteDatetime");

                    // Three separate timestamp with time zone columns: kbarDatetime,
                    // fileWriteDatetime and serverDatetime.
                    b.Property<DateTime>("KbarDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("kbarDatetime");

                    // A signed integer position with no default.
                    b.Property<int>("Position")
                        .HasColumnType("integer")
                        .HasColumnName("position");

                    b.Property<decimal>("Price")
                        .HasColumnType("decimal(15, 7)")
                        .HasColumnName("price");

                    b.Property<DateTime>("ServerDatetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("serverDatetime");

                    // The signal symbol is capped at 30 characters, like the other symbol columns.
                    b.Property<string>("Symbol")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("character varying(30)")
                        .HasColumnName("symbol");

                    // The key doubles as the foreign key to strategy, so there is at most one
                    // signal row per strategy.
                    b.HasKey("Id");

                    b.ToTable("strategySignal", (string)null);
                });

            // Pairs a strategy with a tag name. The composite key below allows a given tag on a
            // strategy only once.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyTagEntity", b =>
                {
                    b.Property<int>("StrategyId")
                        .HasColumnType("integer")
                        .HasColumnName("strategyId");

                    // The tag name is part of the key and limited to 128 characters.
                    b.Property<string>("TagName")
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("tagName");

                    b.HasKey("StrategyId", "TagName");

                    b.ToTable("strategyTag", (string)null);
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.TransactionEntity", b =>
                {
                    // bigint key from an identity column created BY DEFAULT, as in the order
                    // tables.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("id");

                    NpgsqlPropertyBuilderExtensions.UseIdentityByDefaultColumn(b.Property<long>("Id"));

                    // The default is -1. A transaction saved while the property is still 0 has the
                    // column omitted and gets -1; any other value is written as given.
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

                    // Commission and tax both use decimal(15,5).
                    b.Property<decimal>("Commission")
                        .HasColumnType("decimal(15, 5)")
                        .HasColumnName("commission");

                    b.Property<DateTime>("Datetime")
                        .HasColumnType("timestamp with time zone")
                        .HasColumnName("datetime");

                    // bigint to match the order key type. This model configures no relationship
                    // for it, so the database does not check it against internalOrder.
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

                    // Defaults to false; a property left at false on insert is omitted and the
                    // database stores false.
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

                    // Index on the foreign key to strategy. The delete rule for this relationship
                    // is NoAction, as configured later.
                    b.HasIndex("StrategyId");

                    // The table is named transaction in the default schema.
                    b.ToTable("transaction", (string)null);
                });

            // The CLR key Id is stored in a column called account; strategy.userAccount refers to
            // it.
            modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("account");

                    // EnableLogin and EnableUpload default to true. While the property holds false
                    // on insert, EF Core omits the column and the database stores true.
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

                    // A required string of at most 128 characters.
                    b.Property<string>("Password")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("character varying(128)")
                        .HasColumnName("password");

                    // No column name is set, so the column takes the name EF Core's conventions
                    // give this property. It is required text with no length cap.
                    b.Property<string>("ReadableStrategies")
                        .IsRequired()
                        .HasColumnType("text");

                    // role is capped at 14 characters.
                    b.Property<string>("Role")
                        .IsRequired()
                        .HasMaxLength(14)
                        .HasColumnType("character varying(14)")
                        .HasColumnName("role");

                    b.HasKey("Id");

                    // user is a reserved word in PostgreSQL, so hand-written SQL must quote this
                    // table name.
                    b.ToTable("user", (string)null);
                });

            // Second pass: relationships are declared only after every entity above exists, since
            // each one joins two of them. Restrict makes deleting a market hours row fail while
            // any instrument still points to it.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.MarketHoursEntity", "MarketHours")
                        .WithMany("Instruments")
                        .HasForeignKey("MarketHoursName")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("MarketHours");
                });

            // Cascade: deleting a strategy deletes its internal orders in the same database
            // operation.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InternalOrderEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("InternalOrders")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // Orders are cascaded the same way as internal orders when their strategy is deleted.
            modelBuilder.Entity("StrategyCenter.Core.Domain.OrderEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("Orders")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // Performance rows belong to one strategy and are removed with it.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PerformanceOverviewEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("PerformanceOverviews")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // Portfolio rows are deleted along with their strategy.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PortfolioEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("Portfolios")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // Position change logs cascade with their strategy. This relationship does not link
            // one log row to another, so the previous log id plays no part in the cascade.
            modelBuilder.Entity("StrategyCenter.Core.Domain.PositionChangeLogEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("PositionChangeLogs")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // A strategy requires an instrument and a user. Restrict makes deleting an instrument
            // fail while any strategy still uses its symbol root.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    b.HasOne("StrategyCenter.Core.Domain.InstrumentEntity", "Instrument")
                        .WithMany("Strategies")
                        .HasForeignKey("SymbolRoot")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Deleting a user cascades to the user's strategies, and from there to their
                    // orders, internal orders, performance, portfolio, position log and tag rows.
                    // Transaction and signal rows are NoAction, so while any of them exist for
                    // those strategies, the database refuses the delete.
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
                    // A one-to-one link where the signal's primary key Id is also the foreign key
                    // to strategy.Id, so a signal belongs to the strategy with the same id.
                    // NoAction leaves the signal row alone, and a strategy that still has one
                    // cannot be deleted.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithOne("StrategySignal")
                        .HasForeignKey("StrategyCenter.Core.Domain.StrategySignalEntity", "Id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyTagEntity", b =>
                {
                    // Tags are deleted together with their strategy.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("StrategyTags")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.TransactionEntity", b =>
                {
                    // NoAction: the database takes no action on transactions when their strategy
                    // is deleted, so the delete fails while any transaction still refers to the
                    // strategy.
                    b.HasOne("StrategyCenter.Core.Domain.StrategyEntity", "Strategy")
                        .WithMany("Transactions")
                        .HasForeignKey("StrategyId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("Strategy");
                });

            // Third pass: navigations on the principal side. These lines add no columns; they only
            // name the property that holds each entity's dependents.
            modelBuilder.Entity("StrategyCenter.Core.Domain.InstrumentEntity", b =>
                {
                    b.Navigation("Strategies");
                });

            // Names the collection on market hours that lists the instruments pointing to it.
            modelBuilder.Entity("StrategyCenter.Core.Domain.MarketHoursEntity", b =>
                {
                    b.Navigation("Instruments");
                });

            // Lists every dependent collection of a strategy, matching the WithMany and WithOne
            // names used in the relationship pass above.
            modelBuilder.Entity("StrategyCenter.Core.Domain.StrategyEntity", b =>
                {
                    b.Navigation("InternalOrders");

                    b.Navigation("Orders");

                    b.Navigation("PerformanceOverviews");

                    b.Navigation("Portfolios");

                    b.Navigation("PositionChangeLogs");

                    // Marks the single signal navigation as required in the model. No column
                    // results, because the foreign key sits on strategySignal.Id.
                    b.Navigation("StrategySignal")
                        .IsRequired();

                    b.Navigation("StrategyTags");

                    b.Navigation("Transactions");
                });

            modelBuilder.Entity("StrategyCenter.Core.Domain.UserEntity", b =>
                {
                    // Names the collection on a user that lists the strategies owned through
                    // userAccount.
                    b.Navigation("Strategies");
                });
#pragma warning restore 612, 618
        }
    }
}
