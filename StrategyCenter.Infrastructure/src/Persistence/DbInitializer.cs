/*
 * Seeds an Entity Framework Core database at startup with reference data: trading-hours sets, an
 * instrument catalogue, a first admin account, and symbol-root alias rows with display names. Each
 * group sits behind its own existence check, either an empty table or a single key row, and ends
 * with its own SaveChanges. A partly seeded database therefore gets only the groups whose check
 * still fails. Hours rows are committed before any instrument that names them through
 * MarketHoursName. Value objects are built through From and Create factories whose Value is read
 * directly, and auditing is off from the first seed write until after the last save.
 */
using Microsoft.EntityFrameworkCore;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Audit;
using StrategyCenter.Core.Domain.Entities;
using StrategyCenter.Core.Domain.Entities.Instruments;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;

namespace StrategyCenter.Infrastructure.Persistence;

/// <summary>
/// Seeds a fresh database in one pass at startup. Each block checks first whether its rows already
/// exist, so calling this again on a seeded database adds nothing that is already there.
/// </summary>
public static class DbInitializer
{
    /// <summary>
    /// Call this before anything reads instruments or market hours. Instruments name their trading
    /// hours by MarketHoursName, and a fresh database has none of those rows until this runs.
    /// </summary>
    public static void Initialize(SqlDbContext context)
    {
        // EnsureCreated builds the schema from the current model only when the database does not
        // exist. On an existing database it changes nothing, so later model changes do not reach
        // that schema through this call.
        context.Database.EnsureCreated();
        // Auditing is paused so that seed rows are not recorded as user changes. It is switched
        // back on as the last step of this method. Any early return added below must re-enable it
        // as well.
        AuditConfig.DisableAudit();

        // This single check guards both the base market-hours set and the base instrument
        // catalogue nested inside it. When any market-hours row exists, the catalogue is skipped
        // too, even if the instrument table is empty.
        if (!context.Set<MarketHoursEntity>().Any())
        {
            // Full-session Taiwan futures have a day session plus an evening session on each
            // weekday. The evening session ends at 05:00, which is earlier than its 15:00 start,
            // so it depends on TradingSession accepting an end time before the start time.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("臺灣期貨(全)").Value,
                        Timezone.From("Taipei Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),

                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(15, 0, 0), new TimeSpan(5, 0, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(15, 0, 0), new TimeSpan(5, 0, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(15, 0, 0), new TimeSpan(5, 0, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(15, 0, 0), new TimeSpan(5, 0, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(15, 0, 0), new TimeSpan(5, 0, 0))
                        }.ToList()
                    )
                );

            // This is the day-only variant of the Taiwan futures hours, with the same 08:45–13:45
            // day session and no evening session. Instruments that must not trade at night point
            // here instead of the full set.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("臺灣期貨(日)").Value,
                        Timezone.From("Taipei Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0))
                        }.ToList()
                    )
                );

            // Taiwan stock hours are 09:00–13:30 on weekdays only. The stock catalogue entry
            // refers to this name.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("臺灣股票").Value,
                        Timezone.From("Taipei Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(9, 0, 0), new TimeSpan(13, 30, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(9, 0, 0), new TimeSpan(13, 30, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(9, 0, 0), new TimeSpan(13, 30, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(9, 0, 0), new TimeSpan(13, 30, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(9, 0, 0), new TimeSpan(13, 30, 0))
                        }.ToList()
                    )
                );

            // US futures sessions run from 18:00 to 17:00 in Eastern time. The end is an hour
            // earlier than the start, so each session spans into the next calendar day. Sunday is
            // listed and Friday is not. Each session is keyed to the day it opens, which covers
            // Sunday evening through Friday afternoon.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("美國期貨").Value,
                        Timezone.From("Eastern Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(18, 0, 0), new TimeSpan(17, 0, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(18, 0, 0), new TimeSpan(17, 0, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(18, 0, 0), new TimeSpan(17, 0, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(18, 0, 0), new TimeSpan(17, 0, 0)),
                            TradingSession.From(DayOfWeek.Sunday, new TimeSpan(18, 0, 0), new TimeSpan(17, 0, 0))
                        }.ToList()
                    )
                );

            // Hong Kong has three sessions per weekday: morning, afternoon, and an evening
            // session. The evening session starts at 17:15 and ends at 03:00, which is earlier
            // than its start.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("香港期貨").Value,
                        Timezone.From("China Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(9, 15, 0), new TimeSpan(12, 0, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(9, 15, 0), new TimeSpan(12, 0, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(9, 15, 0), new TimeSpan(12, 0, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(9, 15, 0), new TimeSpan(12, 0, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(9, 15, 0), new TimeSpan(12, 0, 0)),

                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(13, 0, 0), new TimeSpan(16, 30, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(13, 0, 0), new TimeSpan(16, 30, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(13, 0, 0), new TimeSpan(16, 30, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(13, 0, 0), new TimeSpan(16, 30, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(13, 0, 0), new TimeSpan(16, 30, 0)),

                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(17, 15, 0), new TimeSpan(3, 0, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(17, 15, 0), new TimeSpan(3, 0, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(17, 15, 0), new TimeSpan(3, 0, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(17, 15, 0), new TimeSpan(3, 0, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(17, 15, 0), new TimeSpan(3, 0, 0))
                        }.ToList()
                    )
                );

            // Singapore hours for the Taiwan-index product are held in Singapore time, not Taipei
            // time, even though the day session repeats the Taiwan 08:45–13:45 window. Changing
            // the time zone here shifts every session of this market.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("新加坡期貨(臺灣)").Value,
                        Timezone.From("Singapore Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(8, 45, 0), new TimeSpan(13, 45, 0)),

                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(14, 15, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(14, 15, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(14, 15, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(14, 15, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(14, 15, 0), new TimeSpan(5, 15, 0))
                        }.ToList()
                    )
                );

            // Singapore hours for the Japan-index product have a day session and a night session.
            // The night session starts at 14:55 and ends at 05:15 the next day.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("新加坡期貨(日本)").Value,
                        Timezone.From("Singapore Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(7, 30, 0), new TimeSpan(14, 25, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(7, 30, 0), new TimeSpan(14, 25, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(7, 30, 0), new TimeSpan(14, 25, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(7, 30, 0), new TimeSpan(14, 25, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(7, 30, 0), new TimeSpan(14, 25, 0)),

                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(14, 55, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(14, 55, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(14, 55, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(14, 55, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(14, 55, 0), new TimeSpan(5, 15, 0))
                        }.ToList()
                    )
                );

            // Singapore hours for the China and India products have a day session and a night
            // session. The night session starts at 17:00 and ends at 05:15 the next day.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("新加坡期貨(中國)").Value,
                        Timezone.From("Singapore Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(9, 0, 0), new TimeSpan(16, 30, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(9, 0, 0), new TimeSpan(16, 30, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(9, 0, 0), new TimeSpan(16, 30, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(9, 0, 0), new TimeSpan(16, 30, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(9, 0, 0), new TimeSpan(16, 30, 0)),

                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(17, 0, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(17, 0, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(17, 0, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(17, 0, 0), new TimeSpan(5, 15, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(17, 0, 0), new TimeSpan(5, 15, 0))
                        }.ToList()
                    )
                );

            // This market is open around the clock on all seven days. Each session ends at
            // TimeSpan 24:00, which is one full day rather than a time of day. The catch-all
            // instrument below uses these hours.
            context.Set<MarketHoursEntity>().Add(
                    MarketHoursEntity.Create(
                        MarketHoursName.From("全時段").Value,
                        Timezone.From("Greenwich Standard Time").Value,
                        new[] {
                            TradingSession.From(DayOfWeek.Monday, new TimeSpan(0, 0, 0), new TimeSpan(24, 0, 0)),
                            TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(0, 0, 0), new TimeSpan(24, 0, 0)),
                            TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(0, 0, 0), new TimeSpan(24, 0, 0)),
                            TradingSession.From(DayOfWeek.Thursday, new TimeSpan(0, 0, 0), new TimeSpan(24, 0, 0)),
                            TradingSession.From(DayOfWeek.Friday, new TimeSpan(0, 0, 0), new TimeSpan(24, 0, 0)),
                            TradingSession.From(DayOfWeek.Saturday, new TimeSpan(0, 0, 0), new TimeSpan(24, 0, 0)),
                            TradingSession.From(DayOfWeek.Sunday, new TimeSpan(0, 0, 0), new TimeSpan(24, 0, 0))
                        }.ToList()
                    )
                );
            // The market-hours rows are saved before the instruments are created, so every
            // MarketHoursName that an instrument refers to already exists in the database when the
            // instruments are inserted.
            context.SaveChanges();

            // The catalogue is only seeded alongside the base market hours. Because of the outer
            // check, an empty instrument table on a database that already has market hours is left
            // empty.
            if (!context.Set<InstrumentEntity>().Any())
            {
                // Each instrument's MarketHoursName must match, character for character, one of
                // the names added above. A name that exists nowhere would point the instrument at
                // hours that were never seeded. tradingSymbolRoots lists the contract roots an
                // entry covers. For example, TX lists TXF, MXF and TMF, MTX lists MXF and TMF, and
                // TMX lists only TMF.
                InstrumentEntity[] instruments =
                {
                    InstrumentEntity.Create(
                            id: SymbolRoot.Any,
                            marketHoursName: MarketHoursName.From("全時段").Value,
                            displayName: "任意商品",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new(),
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(0).Value,
                            priceTick: 1,
                            bigPointValue: 1,
                            currency: Currency.TWD,
                            initialCapital: 1000000,
                            margin: 100000,
                            enableDisplay: true,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.From("TX").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            displayName: "台指期",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { "TXF", "MXF", "TMF" },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(5).Value,
                            priceTick: 1,
                            bigPointValue: 200,
                            currency: Currency.TWD,
                            initialCapital: 1000000,
                            margin: 100000,
                            enableDisplay: true,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.From("MTX").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            displayName: "小台指期",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { "MXF", "TMF" },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(5).Value,
                            priceTick: 1,
                            bigPointValue: 50,
                            currency: Currency.TWD,
                            initialCapital: 250000,
                            margin: 100000,
                            enableDisplay: true,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.From("TMX").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            displayName: "微台指期",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { "TMF" },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(5).Value,
                            priceTick: 1,
                            bigPointValue: 10,
                            currency: Currency.TWD,
                            initialCapital: 50000,
                            margin: 100000,
                            enableDisplay: true,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.From("TE").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            displayName: "電子期",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(0.5m).Value,
                            priceTick: 0.05m,
                            bigPointValue: 4000,
                            currency: Currency.TWD,
                            initialCapital: 500000,
                            margin: 100000,
                            enableDisplay: true,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.From("ZEF").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            displayName: "小電子期",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(0.5m).Value,
                            priceTick: 0.05m,
                            bigPointValue: 500,
                            currency: Currency.TWD,
                            initialCapital: 250000,
                            margin: 100000,
                            enableDisplay: false,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.From("TF").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(日)").Value,
                            displayName: "金融期",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(1).Value,
                            priceTick: 0.2m,
                            bigPointValue: 1000,
                            currency: Currency.TWD,
                            initialCapital: 500000,
                            margin: 100000,
                            enableDisplay: true,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.From("ZTF").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(日)").Value,
                            displayName: "小金融期",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(1).Value,
                            priceTick: 0.2m,
                            bigPointValue: 250,
                            currency: Currency.TWD,
                            initialCapital: 250000,
                            margin: 100000,
                            enableDisplay: false,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.StockFutures,
                            marketHoursName: MarketHoursName.From("臺灣期貨(日)").Value,
                            displayName: "股票期貨",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(1).Value,
                            priceTick: 0,
                            bigPointValue: 2000,
                            currency: Currency.TWD,
                            initialCapital: 250000,
                            margin: 100000,
                            enableDisplay: false,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.Options,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            displayName: "選擇權",
                            exchange: "TAIFEX",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(0).Value,
                            priceTick: 0,
                            bigPointValue: 50,
                            currency: Currency.TWD,
                            initialCapital: 250000,
                            margin: 100000,
                            enableDisplay: true,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                            id: SymbolRoot.Stock,
                            marketHoursName: MarketHoursName.From("臺灣股票").Value,
                            displayName: "股票",
                            exchange: "TWSE",
                            numOfDisplayContracts: 0,
                            tradingSymbolRoots: new() { },
                            commission: Commission.From(0).Value,
                            slippagePoint: SlippagePoint.From(0).Value,
                            priceTick: 0,
                            bigPointValue: 1000,
                            currency: Currency.TWD,
                            initialCapital: 250000,
                            margin: 100000,
                            enableDisplay: true,
                            enableTrading: true
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("YM").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "小道瓊",
                        exchange: "CBT",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { "YM", "MYM" },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 5,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: true,
                        enableTrading: true
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("MYM").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "微型小道瓊",
                        exchange: "CBT",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { "MYM" },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 0.5m,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("W").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "小麥",
                        exchange: "CBT",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.0125m).Value,
                        priceTick: 0.0025m,
                        bigPointValue: 5000,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("C").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "玉米",
                        exchange: "CBT",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.0125m).Value,
                        priceTick: 0.0025m,
                        bigPointValue: 5000,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("S").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "黃豆",
                        exchange: "CBT",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.0125m).Value,
                        priceTick: 0.0025m,
                        bigPointValue: 5000,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("BO").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "黃豆油",
                        exchange: "CBT",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.0005m).Value,
                        priceTick: 0.0001m,
                        bigPointValue: 60000,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("NQ").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "小納斯達克",
                        exchange: "CME",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { "NQ", "MNQ" },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(1.25m).Value,
                        priceTick: 0.25m,
                        bigPointValue: 20,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: true,
                        enableTrading: true
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("MNQ").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "微型小納斯達克",
                        exchange: "CME",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { "MNQ" },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(1.25m).Value,
                        priceTick: 0.25m,
                        bigPointValue: 2,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("ES").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "S&P500",
                        exchange: "CME",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { "ES", "MES" },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(1).Value,
                        priceTick: 0.25m,
                        bigPointValue: 50,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: true,
                        enableTrading: true
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("MES").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "微型S&P500",
                        exchange: "CME",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { "MES" },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(1).Value,
                        priceTick: 0.25m,
                        bigPointValue: 5,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("RTY").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "小羅素",
                        exchange: "CME",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.5m).Value,
                        priceTick: 0.1m,
                        bigPointValue: 50,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("M2K").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "微型小羅素",
                        exchange: "CME",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.5m).Value,
                        priceTick: 0.1m,
                        bigPointValue: 5,
                        currency: Currency.USD,
                        initialCapital: 50000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("HG").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "高級銅",
                        exchange: "CME",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.001m).Value,
                        priceTick: 0.0005m,
                        bigPointValue: 25000,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("GC").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "黃金",
                        exchange: "CME",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.2m).Value,
                        priceTick: 0.1m,
                        bigPointValue: 100,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("CL").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "輕原油",
                        exchange: "NYM",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.05m).Value,
                        priceTick: 0.01m,
                        bigPointValue: 1000,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("QM").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "小輕原油",
                        exchange: "NYM",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.05m).Value,
                        priceTick: 0.025m,
                        bigPointValue: 500,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("MCL").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "微型輕原油",
                        exchange: "NYM",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.05m).Value,
                        priceTick: 0.01m,
                        bigPointValue: 100,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("BZ").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "布倫特原油",
                        exchange: "NYM",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.05m).Value,
                        priceTick: 0.01m,
                        bigPointValue: 1000,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("NG").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "天然氣",
                        exchange: "NYM",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.005m).Value,
                        priceTick: 0.001m,
                        bigPointValue: 10000,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("SB").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "11號糖",
                        exchange: "IUS",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.0005m).Value,
                        priceTick: 0.0001m,
                        bigPointValue: 112000,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("KC").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "咖啡",
                        exchange: "IUS",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.0025m).Value,
                        priceTick: 0.0005m,
                        bigPointValue: 37500,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("CC").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "可可",
                        exchange: "IUS",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(3).Value,
                        priceTick: 1,
                        bigPointValue: 10,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("DX").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        displayName: "美元指數",
                        exchange: "IUS",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(0.01m).Value,
                        priceTick: 0.005m,
                        bigPointValue: 1000,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("HSI").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        displayName: "恆生",
                        exchange: "HKF",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 50,
                        currency: Currency.HKD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("MHI").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        displayName: "小恆生",
                        exchange: "HKF",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 10,
                        currency: Currency.HKD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("HHI").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        displayName: "H股",
                        exchange: "HKF",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 50,
                        currency: Currency.HKD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("MCH").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        displayName: "小H股",
                        exchange: "HKF",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 10,
                        currency: Currency.HKD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("HTI").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        displayName: "恆生科技",
                        exchange: "HKF",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 50,
                        currency: Currency.HKD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("SSI").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(日本)").Value,
                        displayName: "日經",
                        exchange: "SMX",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(25).Value,
                        priceTick: 5,
                        bigPointValue: 500,
                        currency: Currency.JPY,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("TWN").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(臺灣)").Value,
                        displayName: "富台指",
                        exchange: "SMX",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(1).Value,
                        priceTick: 0.25m,
                        bigPointValue: 40,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("FID").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(中國)").Value,
                        displayName: "印度",
                        exchange: "SMX",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 5,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("CN").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(中國)").Value,
                        displayName: "中國A50",
                        exchange: "SMX",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 1,
                        bigPointValue: 1,
                        currency: Currency.USD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    ),
                    InstrumentEntity.Create(
                        id: SymbolRoot.From("FCH").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(中國)").Value,
                        displayName: "富時中國H50",
                        exchange: "SMX",
                        numOfDisplayContracts: 0,
                        tradingSymbolRoots: new() { },
                        commission: Commission.From(0).Value,
                        slippagePoint: SlippagePoint.From(5).Value,
                        priceTick: 2.5m,
                        bigPointValue: 2,
                        currency: Currency.HKD,
                        initialCapital: 100000,
                        margin: 100000,
                        enableDisplay: false,
                        enableTrading: false
                    )
                };

                // Every instrument is added before a single SaveChanges call, so the catalogue is
                // written in one batch. If one row is rejected, none of the batch is saved.
                foreach (var item in instruments)
                    context.Set<InstrumentEntity>().Add(item);

                // This save runs only inside the catalogue branch. The market hours were already
                // committed at the earlier save and stay committed even if this one fails.
                context.SaveChanges();
            }
        }

        // Later additions are keyed on their own name instead of on the table being empty. This
        // lets them reach databases that were seeded before these hours existed, and it keeps a
        // second run from adding them twice.
        if (!context.Set<MarketHoursEntity>().Any(m => m.Id == MarketHoursName.From("日經期貨").Value))
        {
            // Japan futures hours are held in Tokyo time. The night session starts at 17:00 and
            // ends at 06:00 the next day.
            context.Set<MarketHoursEntity>().Add(MarketHoursEntity.Create(
                     name: MarketHoursName.From("日經期貨").Value,
                     timezone: Timezone.From("Tokyo Standard Time").Value,
                     tradingSessions: new TradingSession[]{
                         TradingSession.From(DayOfWeek.Monday, new TimeSpan(8, 45, 0), new TimeSpan(15, 45, 0)),
                         TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(8, 45, 0), new TimeSpan(15, 45, 0)),
                         TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(8, 45, 0), new TimeSpan(15, 45, 0)),
                         TradingSession.From(DayOfWeek.Thursday, new TimeSpan(8, 45, 0), new TimeSpan(15, 45, 0)),
                         TradingSession.From(DayOfWeek.Friday, new TimeSpan(8, 45, 0), new TimeSpan(15, 45, 0)),

                         TradingSession.From(DayOfWeek.Monday, new TimeSpan(17, 0, 0), new TimeSpan(6, 0, 0)),
                         TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(17, 0, 0), new TimeSpan(6, 0, 0)),
                         TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(17, 0, 0), new TimeSpan(6, 0, 0)),
                         TradingSession.From(DayOfWeek.Thursday, new TimeSpan(17, 0, 0), new TimeSpan(6, 0, 0)),
                         TradingSession.From(DayOfWeek.Friday, new TimeSpan(17, 0, 0), new TimeSpan(6, 0, 0))
                     }.ToList()));
            // This is saved right away so that the Japan instrument added further down can refer
            // to these hours.
            context.SaveChanges();
        }

        // Same pattern as above: the European hours are added only when no row with this name
        // exists yet.
        if (!context.Set<MarketHoursEntity>().Any(m => m.Id == MarketHoursName.From("歐洲期貨").Value))
        {
            // European hours are held in Central European time. Each weekday has one session from
            // 01:10 to 22:00.
            context.Set<MarketHoursEntity>().Add(MarketHoursEntity.Create(
                     name: MarketHoursName.From("歐洲期貨").Value,
                     timezone: Timezone.From("Central European Standard Time").Value,
                     tradingSessions: new TradingSession[]{
                         TradingSession.From(DayOfWeek.Monday, new TimeSpan(1, 10, 0), new TimeSpan(22, 0, 0)),
                         TradingSession.From(DayOfWeek.Tuesday, new TimeSpan(1, 10, 0), new TimeSpan(22, 0, 0)),
                         TradingSession.From(DayOfWeek.Wednesday, new TimeSpan(1, 10, 0), new TimeSpan(22, 0, 0)),
                         TradingSession.From(DayOfWeek.Thursday, new TimeSpan(1, 10, 0), new TimeSpan(22, 0, 0)),
                         TradingSession.From(DayOfWeek.Friday, new TimeSpan(1, 10, 0), new TimeSpan(22, 0, 0))
                     }.ToList()));
            // This is saved before the European instrument is added below, which refers to these
            // hours.
            context.SaveChanges();
        }

        // An account is created only when the user table is completely empty and an initial
        // admin password is supplied through the environment. A database that already has any
        // user gets no default account.
        var initialAdminPassword = Environment.GetEnvironmentVariable("STRATEGYCENTER_INITIAL_ADMIN_PASSWORD");
        // The && short-circuits, so the user-table query runs first, and the environment variable
        // only matters while that table is empty. An unset variable gives null and an empty one
        // gives "". Both skip the block. A value of only spaces is neither null nor empty, so it
        // passes and is used as the password. Once any user row exists, later runs ignore the
        // variable entirely. Changing it afterwards therefore neither resets this account's
        // password nor creates a second account.
        if (!context.Set<UserEntity>().Any() && !string.IsNullOrEmpty(initialAdminPassword))
        {
            // UserEntity.Create returns a result, and its Value is read directly. If account
            // creation is refused, that refusal is not checked here before the entity is added.
            context.Set<UserEntity>().Add(UserEntity.Create(UserAccount.From("test001").Value, UserPassword.PlainText(initialAdminPassword).Value, "test001", RoleType.Admin, true, true).Value);
            // This save runs by itself, so the account is committed before either alias group
            // below starts. An exception thrown later in the method does not remove the user that
            // was saved here.
            context.SaveChanges();
        }

        // These are the base symbol-root aliases, added only when the alias table is empty. They
        // include the TXF, MXF and TMF roots named in the Taiwan index entries of the catalogue.
        if (!context.Set<TradingSymbolRootEntity>().Any())
        {
            // Each alias is keyed by its SymbolRoot. Adding the same root twice would collide on
            // that key.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("TXF").Value, "大台指期"));
            // MXF is the second of the three Taiwan index roots. In the base catalogue it appears
            // in the tradingSymbolRoots of both the TX and MTX entries. Its text here is the same
            // as the MTX instrument's display name, but the two are stored in separate sets.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MXF").Value, "小台指期"));
            // TMF is the smallest Taiwan index root and the only one that appears in all three
            // Taiwan index entries: TX, MTX and TMX. TMX lists nothing else, so an alias lookup
            // for that entry finds only this row.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("TMF").Value, "微台指期"));

            // Unlike the Taiwan roots, the key NQ here is the same string as the id of an
            // instrument in the base catalogue. That instrument lists NQ and MNQ in its
            // tradingSymbolRoots. The alias text is stored as written and is independent of the
            // instrument's displayName.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("NQ").Value, "小那斯達克"));
            // MNQ is listed by two catalogue entries: the NQ entry, which covers NQ and MNQ, and
            // the MNQ entry, which covers only MNQ. Both therefore resolve to this one alias row.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MNQ").Value, "微型小那斯達克"));

            // ES follows the same pairing as NQ. The catalogue's ES entry lists ES and MES, so
            // both rows in this pair are reachable from it.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("ES").Value, "小S&P"));
            // MES is the only root listed by the catalogue's MES instrument, and it is also listed
            // by the ES instrument.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MES").Value, "微型小S&P"));

            // YM is both an alias key here and an instrument id in the catalogue. That
            // instrument's tradingSymbolRoots is YM and MYM, which are the two rows of this last
            // pair. The alias text matches the YM instrument's display name.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("YM").Value, "小道瓊"));
            // MYM closes the nine base aliases. It is listed by the YM and MYM catalogue entries,
            // the same shape as the NQ/MNQ and ES/MES pairs.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MYM").Value, "微型小道瓊"));

            // The nine aliases are committed in one save. This block's guard checks whether the
            // whole alias table is empty, while the next block's guard checks for one key. That is
            // why this block must stay ahead of the next one. If they were swapped, a fresh
            // database would get the 225 group first, the table would no longer be empty, and
            // these nine base aliases would never be added.
            context.SaveChanges();
        }

        // The presence of the "225" alias stands for this whole group. The aliases and the three
        // instruments below are added together or not at all. Deleting only the "225" alias would
        // add the rest of the group again.
        if (!context.Set<TradingSymbolRootEntity>().Any(t => t.Id == SymbolRoot.From("225").Value))
        {
            // "225" is added first here, but its position within this batch does not matter,
            // because all rows are written at the single save at the end of the block. It is the
            // row the guard above looks for. Once this save succeeds, the whole group counts as
            // present on every later run.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("225").Value, "大阪日經"));
            // This is the second of the three Japan index aliases. The NK225M instrument added
            // later in this block is created with an empty tradingSymbolRoots list, so it does not
            // point to this row or to the other two Japan aliases.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("225M").Value, "迷你日經"));
            // 225MC is the third Japan alias, added alongside 225 and 225M and saved with them.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("225MC").Value, "微型日經"));

            // FDAX is used twice in this block: as an alias key here and as the id of the EUREX
            // instrument added below. They go into different entity sets, the alias set and the
            // instrument set, so the shared string is not a duplicate within either one. That
            // instrument is also created with an empty tradingSymbolRoots list.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("FDAX").Value, "德國指數"));
            // The text "Mini-DAX" is stored exactly as written. Alias display names are free text
            // and are not translated or checked against instrument names.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("FDXM").Value, "Mini-DAX"));
            // FDXS completes the three German index aliases. It has no matching instrument in this
            // file, so it exists only as an alias row with its display name.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("FDXS").Value, "微型德國指數"));

            // "MCL" is also used as the symbol root of an instrument in the base catalogue. Here
            // it goes into a separate alias table.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("LO").Value, "輕原油"));
            // The text here matches the displayName "微型輕原油" that the base catalogue gives its MCL
            // instrument. A lookup through either set therefore shows the same name for this root.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MCL").Value, "微型輕原油"));
            // The ZN alias and the ZN instrument defined below are created in the same group and
            // committed by the same save, so in this block neither is added without the other. The
            // instrument uses the 美國期貨 hours, which come from the base market-hours block rather
            // than from the two name-keyed blocks above.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("ZN").Value, "10年債"));

            // This refers to the "日經期貨" hours, which were saved earlier in this run or in a
            // previous one. The margin literal 0000001000000 is the decimal 1,000,000; the leading
            // zeros have no effect in C#.
            context.Set<InstrumentEntity>().Add(InstrumentEntity.Create(
                id: SymbolRoot.From("NK225M").Value,
                marketHoursName: MarketHoursName.From("日經期貨").Value,
                displayName: "小日經225",
                exchange: "JPX",
                numOfDisplayContracts: 0,
                tradingSymbolRoots: new(),
                commission: Commission.From(0).Value,
                slippagePoint: SlippagePoint.From(15).Value,
                priceTick: 5,
                bigPointValue: 100,
                currency: Currency.JPY,
                initialCapital: 0000001000000,
                margin: 0000001000000,
                enableDisplay: false,
                enableTrading: false
            ));
            // This refers to the "歐洲期貨" hours added above. The literal 0000000100000 is 100,000.
            context.Set<InstrumentEntity>().Add(InstrumentEntity.Create(
                id: SymbolRoot.From("FDAX").Value,
                marketHoursName: MarketHoursName.From("歐洲期貨").Value,
                displayName: "德國指數",
                exchange: "EUREX",
                numOfDisplayContracts: 0,
                tradingSymbolRoots: new(),
                commission: Commission.From(0).Value,
                slippagePoint: SlippagePoint.From(3).Value,
                priceTick: 1,
                bigPointValue: 25,
                currency: Currency.EUR,
                initialCapital: 0000000100000,
                margin: 0000000100000,
                enableDisplay: false,
                enableTrading: false
            ));
            // The tick of 0.015625 is 1/64, and the slippage of 0.03125 is 1/32. That makes the
            // slippage exactly two ticks: 0.03125 / 0.015625 = 2.
            context.Set<InstrumentEntity>().Add(InstrumentEntity.Create(
                id: SymbolRoot.From("ZN").Value,
                marketHoursName: MarketHoursName.From("美國期貨").Value,
                displayName: "十年美國公債",
                exchange: "CBOT",
                numOfDisplayContracts: 0,
                tradingSymbolRoots: new(),
                commission: Commission.From(0).Value,
                slippagePoint: SlippagePoint.From(0.03125m).Value,
                priceTick: 0.015625m,
                bigPointValue: 1000,
                currency: Currency.USD,
                initialCapital: 0000000100000,
                margin: 0000000100000,
                enableDisplay: false,
                enableTrading: false
            ));
            // One save commits the aliases and the three instruments of this group together.
            context.SaveChanges();
        }

        // Audit is turned back on only after every seed block has been saved, so none of the seed
        // writes above are audited.
        AuditConfig.EnableAudit();
    }
}
