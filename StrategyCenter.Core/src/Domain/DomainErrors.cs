/*
 * Central catalog of domain failures, grouped in nested static classes by area: common value
 * objects, users, strategies, tradable symbol roots, instruments and market hours, orders,
 * performance overviews and contract rules. Every method returns a new Error from a SharedKernel
 * category factory (Invalid, Conflict, NotFound, Forbidden or Unexpected). The category carries
 * the kind of failure, and the text is the user-facing message in Traditional Chinese. Most
 * messages interpolate the Value of a value-object argument, and no method holds state.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public static class DomainErrors
{
    /// <summary>
    /// Validation errors for shared value objects: unknown currency, and empty symbol, symbol root
    /// or contract month. None take arguments, so the messages do not echo the offending input.
    /// </summary>
    public static class Common
    {
        public static Error NoMatchedCurrencyEnum()
        {
            return Error.Invalid("不存在此幣值");
        }
        
        public static Error SymbolCantBeEmpty()
        {
            return Error.Invalid("商品代碼不可為空");
        }

        public static Error SymbolRootCantBeEmpty()
        {
            return Error.Invalid("商品根不可為空");
        }

        public static Error ContractMonthCantBeEmpty()
        {
            return Error.Invalid("合約月份不可為空");
        }
    }
    
    /// <summary>
    /// Account errors; each message quotes the account's Value inside 「」 corner brackets, so a
    /// duplicate account "abc" gives 帳號「abc」已存在.
    /// </summary>
    public static class User
    {
        public static Error AccountAlreadyExists(UserAccount account)
        {
            return Error.Conflict("帳號「" + account.Value + "」已存在");
        }

        public static Error NotFoundAccount(UserAccount account)
        {
            return Error.NotFound("帳號「" + account.Value + "」不存在");
        }

        /// <summary>
        /// Disabled login and disabled upload are Forbidden, which keeps them separate from the
        /// NotFound used for an unknown account.
        /// </summary>
        public static Error LoginDisable(UserAccount account)
        {
            return Error.Forbidden("帳號「" + account.Value + "」已被停用登入功能");
        }

        public static Error UploadDisable(UserAccount account)
        {
            return Error.Forbidden("帳號「" + account.Value + "」已被停用上傳功能");
        }

        /// <summary>
        /// No account is passed in, so the message does not say which account was tried.
        /// </summary>
        public static Error IncorrectPassword()
        {
            return Error.Forbidden("密碼錯誤");
        }

        public static Error InvalidRoleType()
        {
            return Error.Invalid("不存在此用戶角色");
        }
        
        /// <summary>
        /// The message says only administrators may perform this action.
        /// </summary>
        public static Error WithoutPermission()
        {
            return Error.Forbidden("僅管理員可執行此動作");
        }
    }

    /// <summary>
    /// Strategy errors, keyed mostly by StrategyId and interpolating its Value; the tag errors read
    /// both parts of the composite StrategyTagId, the strategy id and the tag name.
    /// </summary>
    public static class Strategy
    {
        public static Error DuplicateStrategyName(UserAccount account, string strategyName)
        {
            return Error.Conflict($"帳號「{account.Value}」已擁有{strategyName}」策略");
        }

        public static Error InvalidBarType()
        {
            return Error.Invalid("不存在此K棒種類");
        }

        public static Error NotFoundStrategy(StrategyId strategyId)
        {
            return Error.NotFound($"無策略ID:「{strategyId.Value}」權限或策略不存在");
        }

        public static Error StrategyTagAlreadyExists(StrategyTagId strategyTagId)
        {
            return Error.Conflict($"策略ID:「{strategyTagId.StrategyId.Value}」已有標籤{strategyTagId.TagName.Value}」");
        }

        public static Error NotFoundStrategyTag(StrategyTagId strategyTagId)
        {
            return Error.NotFound($"策略ID:「{strategyTagId.StrategyId.Value}」無標籤「{strategyTagId.TagName.Value}」");
        }

        public static Error UploadDisable(StrategyId strategyId)
        {
            return Error.Forbidden($"策略ID:「{strategyId.Value}」已被停用上傳功能");
        }

        /// <summary>
        /// Forbidden rather than Invalid: the strategy exists but is not permitted to trade that
        /// symbol root.
        /// </summary>
        public static Error TradingSymbolRootNotMatch(StrategyId strategyId, SymbolRoot symbolRoot)
        {
            return Error.Forbidden($"策略ID:「{strategyId.Value}」不可交易商品根「{symbolRoot.Value}」");
        }

        /// <summary>
        /// Invalid because the requested change would leave the strategy's position in this symbol
        /// as it was.
        /// </summary>
        public static Error PositionUnChanged(StrategyId strategyId, StrategyCenter.Core.Domain.Shared.Symbol symbol)
        {
            return Error.Invalid($"策略ID:「{strategyId.Value}」對商品「{symbol.Value}」部位無異動");
        }

        /// <summary>
        /// The limit of ten strategies is written into the message text rather than passed in, so
        /// if a caller's limit changes this text must change with it.
        /// </summary>
        public static Error ReachedMaxNumberOfStrategyGroup()
        {
            return Error.Forbidden("最多僅支援10支策略組合績效");
        }
        
        /// <summary>
        /// maxPosition is shown in contracts (口); for example, maxPosition 5 ends the message with
        /// (5口).
        /// </summary>
        public static Error ExceedMaxPosition(StrategyId strategyId, StrategyCenter.Core.Domain.Shared.Symbol symbol, int maxPosition)
        {
            return Error.Forbidden($"策略ID:「{strategyId.Value}」對商品「{symbol.Value}」已超出最大可持倉口數({maxPosition}口)");
        }
    }

    /// <summary>
    /// Errors for the list of tradable symbol roots: Conflict when adding a root already listed,
    /// NotFound when a root is absent.
    /// </summary>
    public static class TradingSymbolRoot
    {
        public static Error TradingSymbolRootAlreadyExists(SymbolRoot symbolRoot)
        {
            return Error.Conflict("「" + symbolRoot.Value + "」已存在可交易商品根中");
        }

        public static Error NotFoundTradingSymbolRoot(SymbolRoot symbolRoot)
        {
            return Error.NotFound("「" + symbolRoot.Value + "」不存在");
        }
    }

    /// <summary>
    /// Instrument and market-hours errors; instruments are identified by SymbolRoot and
    /// market-hours groups by MarketHoursName.
    /// </summary>
    public static class Instrument
    {
        public static Error InstrumentAlreadyExists(SymbolRoot symbolRoot)
        {
            return Error.Conflict("商品「" + symbolRoot.Value + "」已存在");
        }

        public static Error MarketHoursAlreadyExists(MarketHoursName marketHoursName)
        {
            return Error.Conflict("交易時間群組「" + marketHoursName.Value + "」已存在");
        }

        public static Error NotFoundInstrument(SymbolRoot symbolRoot)
        {
            return Error.NotFound("商品「" + symbolRoot.Value + "」不存在");
        }

        public static Error TradingDisable(SymbolRoot symbolRoot)
        {
            return Error.Forbidden("商品「" + symbolRoot.Value + "」已被停用交易功能");
        }

        public static Error NotFoundMarketHours(MarketHoursName marketHoursName)
        {
            return Error.NotFound("交易時間群組「" + marketHoursName.Value + "」不存在");
        }

        /// <summary>
        /// Conflict while any instrument still uses the market-hours group.
        /// </summary>
        public static Error MarketHoursIsUsed(MarketHoursName marketHoursName)
        {
            return Error.Conflict("仍有商品正在使用交易時間群組「" + marketHoursName.Value + "」");
        }
        
        /// <summary>
        /// Both order-time refusals name the symbol root and say no order can be placed: outside
        /// trading hours (Forbidden) or with no current contract month set (NotFound).
        /// </summary>
        public static Error NotInTradingTime(SymbolRoot symbolRoot)
        {
            return Error.Forbidden("目前非商品根「" + symbolRoot.Value + "」交易時間，無法下單");
        }
        
        public static Error CurrentContractMonthNotExists(SymbolRoot symbolRoot)
        {
            return Error.NotFound("商品根「" + symbolRoot.Value + "」未設定當前合約月份，無法下單");
        }
    }
    
    /// <summary>
    /// Order errors: the errors for unknown type, side, position, time in force and status take no
    /// arguments, and the errors about a specific order quote its id.
    /// </summary>
    public static class Order
    {
        public static Error InvalidOrderType()
        {
            return Error.Invalid("無此委託單類型");
        }
        
        public static Error InvalidOrderBs()
        {
            return Error.Invalid("無此委託單買賣別");
        }
        
        public static Error InvalidPositionType()
        {
            return Error.Invalid("無此委託單部位別");
        }
        
        public static Error InvalidTimeInForce()
        {
            return Error.Invalid("無此委託單時效");
        }

        public static Error InvalidOrderStatus()
        {
            return Error.Invalid("無此委託單狀態");
        }

        public static Error NotFoundOrder(OrderId orderId)
        {
            return Error.NotFound($"委託單ID:「{orderId.Value}」不存在");
        }

        public static Error EmptySimulatedOrders()
        {
            return Error.Invalid("無法上傳空白歷史交易明細");
        }

        /// <summary>
        /// Invalid rather than Conflict: as the message tells the user, the strategy's existing
        /// trade records must be cleared before history can be uploaded.
        /// </summary>
        public static Error RecordAlreadyExists(StrategyId strategyId)
        {
            return Error.Invalid($"策略ID:「{strategyId.Value}」已有交易紀錄，請先清空後再上傳歷史交易明細");
        }

        /// <summary>
        /// The rejected quantity is echoed; qty 0 gives 委託口數不可為0.
        /// </summary>
        public static Error InvalidQty(int qty)
        {
            return Error.Invalid($"委託口數不可為{qty}");
        }
        
        /// <summary>
        /// Refusals to cancel or to edit an order are Forbidden and quote the order id.
        /// </summary>
        public static Error UnableDeleteOrder(OrderId orderId)
        {
            return Error.Forbidden($"無法取消編號「{orderId.Value}」委託單");
        }
        
        public static Error UnableEditOrder(OrderId orderId)
        {
            return Error.Forbidden($"無法修改編號「{orderId.Value}」委託單");
        }
    }
    
    /// <summary>
    /// NotFoundOverview puts the period's Name, not a Value, into the message.
    /// </summary>
    public static class PerformanceOverview
    {
        public static Error InvalidOverviewPeriod()
        {
            return Error.Invalid("無此統計區間");
        }
        
        public static Error NotFoundOverview(StrategyId strategyId, OverviewPeriod period)
        {
            return Error.NotFound($"策略「{strategyId.Value}」查無「{period.Name}」區間統計");
        }
    }

    /// <summary>
    /// Errors for contract roll and settlement rules. Each rule is keyed by symbol root plus a
    /// contract month: roll rules by the month rolled from, settlement rules by the month settled.
    /// </summary>
    public static class ContractRule
    {
        public static Error RollRuleAlreadyExists(SymbolRoot symbolRoot, ContractMonth previousContractMonth)
        {
            return Error.Conflict($"商品根「{symbolRoot.Value}」已存在「{previousContractMonth.Value}」轉倉規則");
        }
        
        public static Error NotFoundRollRule(SymbolRoot symbolRoot, ContractMonth previousContractMonth)
        {
            return Error.NotFound($"商品根「{symbolRoot.Value}」尚不存在「{previousContractMonth.Value}」轉倉規則");
        }
        
        /// <summary>
        /// Refusals to delete a rule that has already run use the NotFound category and join root
        /// and month with a slash inside the brackets.
        /// </summary>
        public static Error UnableDeleteRollRule(SymbolRoot symbolRoot, ContractMonth previousContractMonth)
        {
            return Error.NotFound($"不可刪除已執行的商品根「{symbolRoot.Value}/{previousContractMonth.Value}」轉倉規則");
        }
        
        public static Error SettlementRuleAlreadyExists(SymbolRoot symbolRoot, ContractMonth contractMonth)
        {
            return Error.Conflict($"商品根「{symbolRoot.Value}」已存在「{contractMonth.Value}」結算規則");
        }
        
        public static Error NotFoundSettlementRule(SymbolRoot symbolRoot, ContractMonth contractMonth)
        {
            return Error.NotFound($"商品根「{symbolRoot.Value}」尚不存在「{contractMonth.Value}」結算規則");
        }
        
        public static Error UnableDeleteSettlementRule(SymbolRoot symbolRoot, ContractMonth contractMonth)
        {
            return Error.NotFound($"不可刪除已執行的商品根「{symbolRoot.Value}/{contractMonth.Value}」結算規則");
        }

        /// <summary>
        /// The roll price error covers both a price that was not supplied and one that could not be
        /// fetched.
        /// </summary>
        public static Error NotFoundRollContractPrice(StrategyCenter.Core.Domain.Shared.Symbol symbol)
        {
            return Error.NotFound($"無提供或無法取得「{symbol.Value}」轉倉價格");
        }
        
        public static Error NotFoundSettleContractPrice(SymbolRoot symbolRoot, ContractMonth contractMonth)
        {
            return Error.NotFound($"無提供「{symbolRoot.Value} {contractMonth.Value}」結算價格");
        }

        /// <summary>
        /// Forbidden when the contract months entered are the same.
        /// </summary>
        public static Error SameContractMonth()
        {
            return Error.Forbidden("不允許輸入相同的合約月份");
        }

        /// <summary>
        /// Weekly futures contracts cannot yet be settled; the message names the root and the
        /// month.
        /// </summary>
        public static Error NotSupportSettleWeeklyFuturesContract(SymbolRoot symbolRoot, ContractMonth contractMonth)
        {
            return Error.Invalid($"期貨商品尚未支援週合約結算「{symbolRoot.Value} {contractMonth.Value}」");
        }

        /// <summary>
        /// Wraps any exception as Unexpected; Exception.ToString() carries the type, message, inner
        /// exceptions and stack trace into the error text.
        /// </summary>
        public static Error UnexpectedError(Exception exception)
        {
            return Error.Unexpected(exception.ToString());
        }
    }
}
