using MediatR;
using StrategyCenter.Core.Domain;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.UseCases.Transactions.Import;

/// <summary>
/// 成交明細匯入命令
/// </summary>
public sealed record ImportTransactionsCommand(
    string Account,
    int StrategyId,
    DateTime OnlineDatetime,
    List<InternalOrderEntity> InternalOrders,
    bool HasWritePermission): ICommand<Result<bool>>;
