using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

/// <summary>
/// Limit and Market are real orders. Values 3 to 5 are simulated orders created for manual
/// settlement, expiry settlement and contract roll.
/// </summary>
public sealed class OrderType : Enumeration<OrderType>
{
    private OrderType(string name, int value) : base(name, value)
    {
    }

    /// <summary> 限價單 </summary>
    public static readonly OrderType Limit = new(nameof(Limit), 1);

    /// <summary> 市價單 </summary>
    public static readonly OrderType Market = new(nameof(Market), 2);

    /// <summary> 模擬單 - 手動結算 </summary>
    public static readonly OrderType Simulated = new(nameof(Simulated), 3);

    /// <summary> 模擬單 - 合約到期系統強制結算 </summary>
    public static readonly OrderType Settlement = new(nameof(Settlement), 4);

    /// <summary> 模擬單 - 合約到期系統自動換倉 </summary>
    public static readonly OrderType Roll = new(nameof(Roll), 5);
}
