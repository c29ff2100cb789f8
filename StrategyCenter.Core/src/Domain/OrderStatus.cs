using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

/// <summary>
/// Order lifecycle states. Per their summaries, values 6 to 12 are cancellations made automatically
/// by the system.
/// </summary>
public sealed class OrderStatus : Enumeration<OrderStatus>
{
    private OrderStatus(string name, int value) : base(name, value)
    {
    }

    /// <summary> 委託成功(等待廠商回應) </summary>
    public static readonly OrderStatus Pending = new(nameof(Pending), 1);

    /// <summary> 廠商回應委託刪單(廠商拒絕委託) </summary>
    public static readonly OrderStatus NoDeal = new(nameof(NoDeal), 2);

    /// <summary> 已取消 </summary>
    public static readonly OrderStatus Cancel = new(nameof(Cancel), 3);

    /// <summary> 已成交 </summary>
    public static readonly OrderStatus Done = new(nameof(Done), 4);

    /// <summary> 投資人下單時,流程出現錯誤 </summary>
    public static readonly OrderStatus Failed = new(nameof(Failed), 5);

    /// <summary> 在非交易時間下單(系統自動取消) </summary>
    public static readonly OrderStatus NonTradingHour = new(nameof(NonTradingHour), 6);

    /// <summary> 平倉數量不足(系統自動取消) </summary>
    public static readonly OrderStatus InsufficientOrderToClose = new(nameof(InsufficientOrderToClose), 7);

    /// <summary> 找不到熱門合約(系統自動取消) </summary>
    public static readonly OrderStatus NotFoundHotContract = new(nameof(NotFoundHotContract), 8);

    /// <summary> 未知的交易標的(系統自動取消) </summary>
    public static readonly OrderStatus UnknownSymbol = new(nameof(UnknownSymbol), 9);

    /// <summary> 商品代號不符(系統自動取消) </summary>
    public static readonly OrderStatus NotMatchSymbolRoot = new(nameof(NotMatchSymbolRoot), 10);

    /// <summary> 交易標的無法交易(系統自動取消) </summary>
    public static readonly OrderStatus InstrumentDisableTrading = new(nameof(InstrumentDisableTrading), 11);

    /// <summary> 策略設定無法上傳(系統自動取消) </summary>
    public static readonly OrderStatus StrategyDisableUpload = new(nameof(StrategyDisableUpload), 12);
}
