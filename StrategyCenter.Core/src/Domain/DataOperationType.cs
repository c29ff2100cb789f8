/*
 * Names the three kinds of data change (add, delete and update) as closed singleton values 1 to 3
 * that only this class can create.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class DataOperationType : Enumeration<DataOperationType>
{
    private DataOperationType(string name, int value) : base(name, value)
    {
    }

    /// <summary> 新增 </summary>
    public static readonly DataOperationType Add = new(nameof(Add), 1);
    /// <summary> 刪除 </summary>
    public static readonly DataOperationType Delete = new(nameof(Delete), 2);
    /// <summary> 更新 </summary>
    public static readonly DataOperationType Update = new(nameof(Update), 3);
}
