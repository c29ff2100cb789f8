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
                            symbolRoot: SymbolRoot.Any,
                            marketHoursName: MarketHoursName.From("全時段").Value,
                            name: "任意商品",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new(),
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(0).Value,
                            instrumentPriceTick: 1,
                            instrumentTickValue: 1,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 1000000,
                            instrumentMaintenance: 100000,
                            longable: true,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.From("TX").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            name: "台指期",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { "TXF", "MXF", "TMF" },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(5).Value,
                            instrumentPriceTick: 1,
                            instrumentTickValue: 200,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 1000000,
                            instrumentMaintenance: 100000,
                            longable: true,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.From("MTX").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            name: "小台指期",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { "MXF", "TMF" },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(5).Value,
                            instrumentPriceTick: 1,
                            instrumentTickValue: 50,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 250000,
                            instrumentMaintenance: 100000,
                            longable: true,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.From("TMX").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            name: "微台指期",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { "TMF" },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(5).Value,
                            instrumentPriceTick: 1,
                            instrumentTickValue: 10,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 50000,
                            instrumentMaintenance: 100000,
                            longable: true,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.From("TE").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            name: "電子期",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(0.5m).Value,
                            instrumentPriceTick: 0.05m,
                            instrumentTickValue: 4000,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 500000,
                            instrumentMaintenance: 100000,
                            longable: true,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.From("ZEF").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            name: "小電子期",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(0.5m).Value,
                            instrumentPriceTick: 0.05m,
                            instrumentTickValue: 500,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 250000,
                            instrumentMaintenance: 100000,
                            longable: false,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.From("TF").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(日)").Value,
                            name: "金融期",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(1).Value,
                            instrumentPriceTick: 0.2m,
                            instrumentTickValue: 1000,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 500000,
                            instrumentMaintenance: 100000,
                            longable: true,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.From("ZTF").Value,
                            marketHoursName: MarketHoursName.From("臺灣期貨(日)").Value,
                            name: "小金融期",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(1).Value,
                            instrumentPriceTick: 0.2m,
                            instrumentTickValue: 250,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 250000,
                            instrumentMaintenance: 100000,
                            longable: false,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.StockFutures,
                            marketHoursName: MarketHoursName.From("臺灣期貨(日)").Value,
                            name: "股票期貨",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(1).Value,
                            instrumentPriceTick: 0,
                            instrumentTickValue: 2000,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 250000,
                            instrumentMaintenance: 100000,
                            longable: false,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.Options,
                            marketHoursName: MarketHoursName.From("臺灣期貨(全)").Value,
                            name: "選擇權",
                            exchangeName: "TAIFEX",
                            exchange: 0,
                            tradingSymbolRoots: new() { },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(0).Value,
                            instrumentPriceTick: 0,
                            instrumentTickValue: 50,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 250000,
                            instrumentMaintenance: 100000,
                            longable: true,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                            symbolRoot: SymbolRoot.Stock,
                            marketHoursName: MarketHoursName.From("臺灣股票").Value,
                            name: "股票",
                            exchangeName: "TWSE",
                            exchange: 0,
                            tradingSymbolRoots: new() { },
                            instrumentFee: Commission.From(0).Value,
                            instrumentSlippage: SlippagePoint.From(0).Value,
                            instrumentPriceTick: 0,
                            instrumentTickValue: 1000,
                            instrumentCurrency: Currency.TWD,
                            instrumentMargin: 250000,
                            instrumentMaintenance: 100000,
                            longable: true,
                            shortable: true
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("YM").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "小道瓊",
                        exchangeName: "CBT",
                        exchange: 0,
                        tradingSymbolRoots: new() { "YM", "MYM" },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 5,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: true,
                        shortable: true
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("MYM").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "微型小道瓊",
                        exchangeName: "CBT",
                        exchange: 0,
                        tradingSymbolRoots: new() { "MYM" },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 0.5m,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("W").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "小麥",
                        exchangeName: "CBT",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.0125m).Value,
                        instrumentPriceTick: 0.0025m,
                        instrumentTickValue: 5000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("C").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "玉米",
                        exchangeName: "CBT",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.0125m).Value,
                        instrumentPriceTick: 0.0025m,
                        instrumentTickValue: 5000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("S").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "黃豆",
                        exchangeName: "CBT",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.0125m).Value,
                        instrumentPriceTick: 0.0025m,
                        instrumentTickValue: 5000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("BO").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "黃豆油",
                        exchangeName: "CBT",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.0005m).Value,
                        instrumentPriceTick: 0.0001m,
                        instrumentTickValue: 60000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("NQ").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "小納斯達克",
                        exchangeName: "CME",
                        exchange: 0,
                        tradingSymbolRoots: new() { "NQ", "MNQ" },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(1.25m).Value,
                        instrumentPriceTick: 0.25m,
                        instrumentTickValue: 20,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: true,
                        shortable: true
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("MNQ").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "微型小納斯達克",
                        exchangeName: "CME",
                        exchange: 0,
                        tradingSymbolRoots: new() { "MNQ" },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(1.25m).Value,
                        instrumentPriceTick: 0.25m,
                        instrumentTickValue: 2,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("ES").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "S&P500",
                        exchangeName: "CME",
                        exchange: 0,
                        tradingSymbolRoots: new() { "ES", "MES" },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(1).Value,
                        instrumentPriceTick: 0.25m,
                        instrumentTickValue: 50,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: true,
                        shortable: true
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("MES").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "微型S&P500",
                        exchangeName: "CME",
                        exchange: 0,
                        tradingSymbolRoots: new() { "MES" },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(1).Value,
                        instrumentPriceTick: 0.25m,
                        instrumentTickValue: 5,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("RTY").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "小羅素",
                        exchangeName: "CME",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.5m).Value,
                        instrumentPriceTick: 0.1m,
                        instrumentTickValue: 50,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("M2K").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "微型小羅素",
                        exchangeName: "CME",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.5m).Value,
                        instrumentPriceTick: 0.1m,
                        instrumentTickValue: 5,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 50000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("HG").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "高級銅",
                        exchangeName: "CME",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.001m).Value,
                        instrumentPriceTick: 0.0005m,
                        instrumentTickValue: 25000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("GC").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "黃金",
                        exchangeName: "CME",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.2m).Value,
                        instrumentPriceTick: 0.1m,
                        instrumentTickValue: 100,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("CL").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "輕原油",
                        exchangeName: "NYM",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.05m).Value,
                        instrumentPriceTick: 0.01m,
                        instrumentTickValue: 1000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("QM").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "小輕原油",
                        exchangeName: "NYM",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.05m).Value,
                        instrumentPriceTick: 0.025m,
                        instrumentTickValue: 500,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("MCL").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "微型輕原油",
                        exchangeName: "NYM",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.05m).Value,
                        instrumentPriceTick: 0.01m,
                        instrumentTickValue: 100,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("BZ").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "布倫特原油",
                        exchangeName: "NYM",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.05m).Value,
                        instrumentPriceTick: 0.01m,
                        instrumentTickValue: 1000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("NG").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "天然氣",
                        exchangeName: "NYM",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.005m).Value,
                        instrumentPriceTick: 0.001m,
                        instrumentTickValue: 10000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("SB").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "11號糖",
                        exchangeName: "IUS",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.0005m).Value,
                        instrumentPriceTick: 0.0001m,
                        instrumentTickValue: 112000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("KC").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "咖啡",
                        exchangeName: "IUS",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.0025m).Value,
                        instrumentPriceTick: 0.0005m,
                        instrumentTickValue: 37500,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("CC").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "可可",
                        exchangeName: "IUS",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(3).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 10,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("DX").Value,
                        marketHoursName: MarketHoursName.From("美國期貨").Value,
                        name: "美元指數",
                        exchangeName: "IUS",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(0.01m).Value,
                        instrumentPriceTick: 0.005m,
                        instrumentTickValue: 1000,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("HSI").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        name: "恆生",
                        exchangeName: "HKF",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 50,
                        instrumentCurrency: Currency.HKD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("MHI").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        name: "小恆生",
                        exchangeName: "HKF",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 10,
                        instrumentCurrency: Currency.HKD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("HHI").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        name: "H股",
                        exchangeName: "HKF",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 50,
                        instrumentCurrency: Currency.HKD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("MCH").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        name: "小H股",
                        exchangeName: "HKF",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 10,
                        instrumentCurrency: Currency.HKD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("HTI").Value,
                        marketHoursName: MarketHoursName.From("香港期貨").Value,
                        name: "恆生科技",
                        exchangeName: "HKF",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 50,
                        instrumentCurrency: Currency.HKD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("SSI").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(日本)").Value,
                        name: "日經",
                        exchangeName: "SMX",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(25).Value,
                        instrumentPriceTick: 5,
                        instrumentTickValue: 500,
                        instrumentCurrency: Currency.JPY,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("TWN").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(臺灣)").Value,
                        name: "富台指",
                        exchangeName: "SMX",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(1).Value,
                        instrumentPriceTick: 0.25m,
                        instrumentTickValue: 40,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("FID").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(中國)").Value,
                        name: "印度",
                        exchangeName: "SMX",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 5,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("CN").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(中國)").Value,
                        name: "中國A50",
                        exchangeName: "SMX",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 1,
                        instrumentTickValue: 1,
                        instrumentCurrency: Currency.USD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
                    ),
                    InstrumentEntity.Create(
                        symbolRoot: SymbolRoot.From("FCH").Value,
                        marketHoursName: MarketHoursName.From("新加坡期貨(中國)").Value,
                        name: "富時中國H50",
                        exchangeName: "SMX",
                        exchange: 0,
                        tradingSymbolRoots: new() { },
                        instrumentFee: Commission.From(0).Value,
                        instrumentSlippage: SlippagePoint.From(5).Value,
                        instrumentPriceTick: 2.5m,
                        instrumentTickValue: 2,
                        instrumentCurrency: Currency.HKD,
                        instrumentMargin: 100000,
                        instrumentMaintenance: 100000,
                        longable: false,
                        shortable: false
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
                     marketHoursName: MarketHoursName.From("日經期貨").Value,
                     timeZone: Timezone.From("Tokyo Standard Time").Value,
                     sessions: new TradingSession[]{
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
                     marketHoursName: MarketHoursName.From("歐洲期貨").Value,
                     timeZone: Timezone.From("Central European Standard Time").Value,
                     sessions: new TradingSession[]{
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

        // An account is created only when the user table is completely empty. A database that
        // already has any user gets no default account.
        if (!context.Set<UserEntity>().Any())
        {
            // UserEntity.Create returns a result, and its Value is read directly. If account
            // creation is refused, that refusal is not checked here before the entity is added.
            context.Set<UserEntity>().Add(UserEntity.Create(UserAccount.From("test001").Value, UserPassword.PlainText("@test001").Value, "test001", RoleType.Admin, true, true).Value);
            context.SaveChanges();
        }

        // These are the base symbol-root aliases, added only when the alias table is empty. They
        // include the TXF, MXF and TMF roots named in the Taiwan index entries of the catalogue.
        if (!context.Set<TradingSymbolRootEntity>().Any())
        {
            // Each alias is keyed by its SymbolRoot. Adding the same root twice would collide on
            // that key.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("TXF").Value, "大台指期"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MXF").Value, "小台指期"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("TMF").Value, "微台指期"));

            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("NQ").Value, "小那斯達克"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MNQ").Value, "微型小那斯達克"));

            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("ES").Value, "小S&P"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MES").Value, "微型小S&P"));

            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("YM").Value, "小道瓊"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MYM").Value, "微型小道瓊"));

            context.SaveChanges();
        }

        // The presence of the "225" alias stands for this whole group. The aliases and the three
        // instruments below are added together or not at all. Deleting only the "225" alias would
        // add the rest of the group again.
        if (!context.Set<TradingSymbolRootEntity>().Any(t => t.Id == SymbolRoot.From("225").Value))
        {
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("225").Value, "大阪日經"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("225M").Value, "迷你日經"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("225MC").Value, "微型日經"));

            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("FDAX").Value, "德國指數"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("FDXM").Value, "Mini-DAX"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("FDXS").Value, "微型德國指數"));

            // "MCL" is also used as the symbol root of an instrument in the base catalogue. Here
            // it goes into a separate alias table.
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("LO").Value, "輕原油"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("MCL").Value, "微型輕原油"));
            context.Set<TradingSymbolRootEntity>().Add(TradingSymbolRootEntity.Create(SymbolRoot.From("ZN").Value, "10年債"));

            // This refers to the "日經期貨" hours, which were saved earlier in this run or in a
            // previous one. The margin literal 0000001000000 is the decimal 1,000,000; the leading
            // zeros have no effect in C#.
            context.Set<InstrumentEntity>().Add(InstrumentEntity.Create(
                symbolRoot: SymbolRoot.From("NK225M").Value,
                marketHoursName: MarketHoursName.From("日經期貨").Value,
                name: "小日經225",
                exchangeName: "JPX",
                exchange: 0,
                tradingSymbolRoots: new(),
                instrumentFee: Commission.From(0).Value,
                instrumentSlippage: SlippagePoint.From(15).Value,
                instrumentPriceTick: 5,
                instrumentTickValue: 100,
                instrumentCurrency: Currency.JPY,
                instrumentMargin: 0000001000000,
                instrumentMaintenance: 0000001000000,
                longable: false,
                shortable: false
            ));
            // This refers to the "歐洲期貨" hours added above. The literal 0000000100000 is 100,000.
            context.Set<InstrumentEntity>().Add(InstrumentEntity.Create(
                symbolRoot: SymbolRoot.From("FDAX").Value,
                marketHoursName: MarketHoursName.From("歐洲期貨").Value,
                name: "德國指數",
                exchangeName: "EUREX",
                exchange: 0,
                tradingSymbolRoots: new(),
                instrumentFee: Commission.From(0).Value,
                instrumentSlippage: SlippagePoint.From(3).Value,
                instrumentPriceTick: 1,
                instrumentTickValue: 25,
                instrumentCurrency: Currency.EUR,
                instrumentMargin: 0000000100000,
                instrumentMaintenance: 0000000100000,
                longable: false,
                shortable: false
            ));
            // The tick of 0.015625 is 1/64, and the slippage of 0.03125 is 1/32. That makes the
            // slippage exactly two ticks: 0.03125 / 0.015625 = 2.
            context.Set<InstrumentEntity>().Add(InstrumentEntity.Create(
                symbolRoot: SymbolRoot.From("ZN").Value,
                marketHoursName: MarketHoursName.From("美國期貨").Value,
                name: "十年美國公債",
                exchangeName: "CBOT",
                exchange: 0,
                tradingSymbolRoots: new(),
                instrumentFee: Commission.From(0).Value,
                instrumentSlippage: SlippagePoint.From(0.03125m).Value,
                instrumentPriceTick: 0.015625m,
                instrumentTickValue: 1000,
                instrumentCurrency: Currency.USD,
                instrumentMargin: 0000000100000,
                instrumentMaintenance: 0000000100000,
                longable: false,
                shortable: false
            ));
            // One save commits the aliases and the three instruments of this group together.
            context.SaveChanges();
        }

        // Audit is turned back on only after every seed block has been saved, so none of the seed
        // writes above are audited.
        AuditConfig.EnableAudit();
    }
}
