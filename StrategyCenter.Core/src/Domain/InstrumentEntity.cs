/*
 * Models a tradable instrument keyed by its symbol root. It holds display settings, contract
 * lists, cost parameters such as commission and slippage, capital and margin figures, and on/off
 * flags for display and trading. Create builds a fresh instance, and afterwards each Set method
 * overwrites one property and returns the same instance so calls can be chained. None of the
 * setters validate input or touch UpdatedDatetime, so a caller that changes fields and wants the
 * timestamp to move must also call SetUpdatedDatetime. MarketHours and Strategies are init-only
 * links to related entities and are not filled in by Create.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using System.Text.Json.Serialization;

namespace StrategyCenter.Core.Domain {
    public sealed class InstrumentEntity : Entity<SymbolRoot> {
        /// <summary>
        /// Private, so outside code builds new instances through Create, and the symbol root
        /// becomes the entity's Id through the Entity base.
        /// </summary>
        private InstrumentEntity(SymbolRoot id,
                                 MarketHoursName marketHoursName,
                                 string displayName,
                                 string exchange,
                                 int numOfDisplayContracts,
                                 IReadOnlyList<string> availableContracts,
                                 IReadOnlyList<string> tradingSymbolRoots,
                                 Commission commission,
                                 SlippagePoint slippagePoint,
                                 decimal priceTick,
                                 decimal bigPointValue,
                                 Currency currency,
                                 decimal initialCapital,
                                 decimal margin,
                                 bool enableDisplay,
                                 bool enableTrading,
                                 DateTime updatedDatetime) : base(id) {
            MarketHoursName = marketHoursName;
            DisplayName = displayName;
            Exchange = exchange;
            NumOfDisplayContracts = numOfDisplayContracts;
            AvailableContracts = availableContracts;
            TradingSymbolRoots = tradingSymbolRoots;
            Commission = commission;
            SlippagePoint = slippagePoint;
            PriceTick = priceTick;
            BigPointValue = bigPointValue;
            Currency = currency;
            InitialCapital = initialCapital;
            Margin = margin;
            EnableDisplay = enableDisplay;
            EnableTrading = enableTrading;
            UpdatedDatetime = updatedDatetime;
        }

        public MarketHoursName MarketHoursName { get; private set; }
        public string DisplayName { get; private set; }
        public string Exchange { get; private set; }
        /// <summary>
        /// Not assigned by the constructor or Create, so it keeps its type's default until
        /// SetContractMonth is called.
        /// </summary>
        public ContractMonth CurrentContractMonth { get; private set; }
        public int NumOfDisplayContracts { get; private set; }
        public IReadOnlyList<string> AvailableContracts { get; private set; }
        public IReadOnlyList<string> TradingSymbolRoots { get; private set; }
        public Commission Commission { get; private set; }
        public SlippagePoint SlippagePoint { get; private set; }
        public decimal PriceTick { get; private set; }
        public decimal BigPointValue { get; private set; }
        public Currency Currency { get; private set; }
        public decimal InitialCapital { get; private set; }
        public decimal Margin { get; private set; }
        public bool EnableDisplay { get; private set; }
        public bool EnableTrading { get; private set; }
        public DateTime UpdatedDatetime { get; private set; }

        public MarketHoursEntity MarketHours { get; init; }

        /// <summary>
        /// Left out of System.Text.Json serialization by the attribute, while MarketHours above
        /// carries no such attribute.
        /// </summary>
        [JsonIgnore]
        public IReadOnlyList<StrategyEntity> Strategies { get; init; }

        /// <summary>
        /// Starts AvailableContracts as an empty array, maps a null enableDisplay or enableTrading
        /// to false, and stamps UpdatedDatetime with DateTimeWrapper.Now. For example,
        /// enableDisplay null with enableTrading true yields EnableDisplay false and EnableTrading
        /// true. The tradingSymbolRoots list object is stored itself, not a copy.
        /// </summary>
        public static InstrumentEntity Create(SymbolRoot id,
                                              MarketHoursName marketHoursName,
                                              string displayName,
                                              string exchange,
                                              int numOfDisplayContracts,
                                              List<string> tradingSymbolRoots,
                                              Commission commission,
                                              SlippagePoint slippagePoint,
                                              decimal priceTick,
                                              decimal bigPointValue,
                                              Currency currency,
                                              decimal initialCapital,
                                              decimal margin,
                                              bool? enableDisplay,
                                              bool? enableTrading) {
            return new InstrumentEntity(id,
                                        marketHoursName,
                                        displayName,
                                        exchange,
                                        numOfDisplayContracts,
                                        Array.Empty<string>(),
                                        tradingSymbolRoots,
                                        commission,
                                        slippagePoint,
                                        priceTick,
                                        bigPointValue,
                                        currency,
                                        initialCapital,
                                        margin,
                                        enableDisplay ?? false,
                                        enableTrading ?? false,
                                        DateTimeWrapper.Now);
        }

        /// <summary>
        /// The only method that moves UpdatedDatetime after creation; it reads DateTimeWrapper.Now,
        /// so the value is whatever that wrapper reports at the time of the call.
        /// </summary>
        public InstrumentEntity SetUpdatedDatetime() {
            UpdatedDatetime = DateTimeWrapper.Now;
            return this;
        }

        /// <summary>
        /// Flips the trading flag without checking other state such as EnableDisplay or market
        /// hours.
        /// </summary>
        public InstrumentEntity SetEnableTrading(bool enableTrading) {
            EnableTrading = enableTrading;
            return this;
        }

        public InstrumentEntity SetEnableDisplay(bool enableDisplay) {
            EnableDisplay = enableDisplay;
            return this;
        }

        /// <summary>
        /// There is no range check, so zero or negative capital, tick, point value and margin are
        /// accepted by this and the neighbouring setters.
        /// </summary>
        public InstrumentEntity SetInitialCapital(decimal initialCapital) {
            InitialCapital = initialCapital;
            return this;
        }

        public InstrumentEntity SetPriceTick(decimal priceTick) {
            PriceTick = priceTick;
            return this;
        }

        public InstrumentEntity SetBigPointValue(decimal bigPointValue) {
            BigPointValue = bigPointValue;
            return this;
        }

        public InstrumentEntity SetDisplayName(string displayName) {
            DisplayName = displayName;
            return this;
        }

        public InstrumentEntity SetExchange(string exchange) {
            Exchange = exchange;
            return this;
        }

        public InstrumentEntity SetNumOfDisplayContracts(int numOfDisplayContracts) {
            NumOfDisplayContracts = numOfDisplayContracts;
            return this;
        }

        /// <summary>
        /// Stores the caller's list object itself, so later Add or Remove calls on that list change
        /// AvailableContracts too; a null argument is stored as is.
        /// </summary>
        public InstrumentEntity SetAvailableContracts(List<string> contracts) {
            AvailableContracts = contracts;
            return this;
        }

        /// <summary>
        /// Works like SetAvailableContracts: the given list is kept by reference and is not checked
        /// for null or duplicates.
        /// </summary>
        public InstrumentEntity SetTradingSymbolRoots(List<string> symbolRoots) {
            TradingSymbolRoots = symbolRoots;
            return this;
        }

        /// <summary>
        /// The only way CurrentContractMonth gets a value in this type.
        /// </summary>
        public InstrumentEntity SetContractMonth(ContractMonth contractMonth) {
            CurrentContractMonth = contractMonth;
            return this;
        }

        public InstrumentEntity SetCommission(Commission commission) {
            Commission = commission;
            return this;
        }

        public InstrumentEntity SetSlippagePoint(SlippagePoint slippagePoint) {
            SlippagePoint = slippagePoint;
            return this;
        }

        public InstrumentEntity SetMarketHoursName(MarketHoursName marketHoursName) {
            MarketHoursName = marketHoursName;
            return this;
        }

        public InstrumentEntity SetCurrency(Currency currency) {
            Currency = currency;
            return this;
        }

        public InstrumentEntity SetMargin(decimal margin) {
            Margin = margin;
            return this;
        }
    }
}
