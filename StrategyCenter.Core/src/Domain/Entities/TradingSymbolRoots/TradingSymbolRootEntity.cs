namespace StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;

/// <summary>
/// 交易商品
/// </summary>
public sealed class TradingSymbolRootEntity : Entity<SymbolRoot>
{
    private TradingSymbolRootEntity(SymbolRoot id, string name) : base(id)
    {
        Name = name;
    }

    /// <summary>
    /// 交易商品代碼
    /// </summary>
    public string SymbolRoot => Id.Value;

    /// <summary>
    /// 交易商品名稱
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// 建立交易商品
    /// </summary>
    /// <param name="symbolRoot"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static TradingSymbolRootEntity Create(SymbolRoot symbolRoot, string name)
    {
        // A blank name falls back to the root code, so a created entity never starts with an empty
        // name.
        if (string.IsNullOrWhiteSpace(name))
        {
            name = symbolRoot.Value;
        }

        return new TradingSymbolRootEntity(symbolRoot, name);
    }

    /// <summary>
    /// 設定交易商品名稱
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public TradingSymbolRootEntity SetName(string name)
    {
        // Unlike Create, no blank check is made here, so an empty name can be set.
        Name = name;
        return this;
    }
}
