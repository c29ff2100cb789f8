/*
 * Restores a strategy's order history from an external strategy-detail service, provided the
 * strategy has no internal orders yet. Handle checks the strategy, symbol and instrument, fetches
 * and deserializes the remote JSON, and trims it to end on a flat position. It then turns each
 * position change into a simulated order, bulk-inserts the orders, and inserts the transactions
 * derived from them. Each failed check returns an error Result instead of throwing.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using MediatR;
using System.Text.Json;
using System.Net.Http.Headers;
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using static StrategyCenter.Core.Domain.DomainErrors;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.UseCases.InternalOrders.RestoreBetamatrix;
internal sealed class RestoreBetamatrixOrdersCommandHandler(
 IUnitOfWork _unitOfWork,
 IStrategyService _strategyService,
 ITransactionService _transactionService,
 IInstrumentService _instrumentService)
 : ICommandHandler<RestoreBetamatrixOrdersCommand, Result<bool>>
{
 /// <summary>
 /// Position is the net position after the record. Price is typed object and becomes a decimal
 /// later through its string form.
 /// </summary>
 private sealed record BetaMatrixOrder(int Position, object Price, string Createtime);
 private sealed record Body(string Idx, List<BetaMatrixOrder> Record);
 private sealed record Header(bool Status);
 private sealed record Root(Header Header, Body Body);


 /// <summary>
 /// Case-insensitive matching lets the JSON property names differ in casing from these record
 /// members.
 /// </summary>
 private readonly JsonSerializerOptions options = new()
 {
  PropertyNameCaseInsensitive = true
 };

 [AllowAnonymous]
 public async Task<Result<bool>> Handle(RestoreBetamatrixOrdersCommand command, CancellationToken cancellationToken)
 {
  var strategyId = StrategyId.From(command.StrategyId);
  Maybe<StrategyEntity> strategy = await _strategyService.VerifyPermissionAndGetAsync(strategyId, UserAccount.Administrator, true, cancellationToken);
  if (strategy.IsNull)
  {
   return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<bool>();
  }

  // A restore is refused as soon as any order exists for the strategy, so a second run cannot
  // duplicate the history.
  bool hasOrders = await _unitOfWork.InternalOrderRepository.AnyAsync(o => o.StrategyId == strategyId, cancellationToken);
  if (hasOrders)
  {
   return DomainErrors.Order.RecordAlreadyExists(strategyId).ToResult<bool>();
  }

  var symbol = Symbol.From(command.Symbol);
  if (symbol.HasError)
  {
   return symbol.Errors.First().ToResult<bool>();
  }

  var instrument = await _instrumentService.GetBySymbolAsync(symbol.Value, true, cancellationToken);
  if (instrument.IsNull)
  {
   return DomainErrors.Instrument.NotFoundInstrument(symbol.Value.Root).ToResult<bool>();
  }

  // SymbolRoot.Any accepts every instrument; any other root must equal the instrument's Id.
  if (strategy.Value.SymbolRoot != SymbolRoot.Any && strategy.Value.SymbolRoot != instrument.Value.Id)
  {
   return DomainErrors.Strategy.TradingSymbolRootNotMatch(strategyId, instrument.Value.Id).ToResult<bool>();
  }

  HttpClient httpClient = new();
  string apiUrl = $"{ConfigurationHelper.Config["BetamatrixApi"]}/RestfulApi/index.php/StrategyDetail/{command.BetamatrixStrategyId}";
  HttpResponseMessage response = await httpClient.GetAsync(apiUrl, cancellationToken);
  if (!response.IsSuccessStatusCode)
  {
   return Error.Unavailable($"無法從Betamatrix取得歷史交易紀錄 {apiUrl}").ToResult<bool>();
  }

  var content = await response.Content.ReadAsStringAsync(cancellationToken);
  var deserialized = JsonSerializer.Deserialize<Root>(content, options);
  if (deserialized is null)
  {
   return Error.Unavailable($"無法解析Betamatrix資料格式 {apiUrl}").ToResult<bool>();
  }

  // Trimming runs before conversion, so the converted sequence ends at position zero.
  var rawOrders = RemoveUnclosedOrders(deserialized.Body.Record);
  var orders = BetaMatrixConvertToInternalOrders(rawOrders, strategyId, symbol.Value);
  await _unitOfWork.InternalOrderRepository.BulkInsert(orders);
  // Transactions are built from the same order list that was just inserted, together with the
  // command's online datetime.
  var transactions = await _transactionService.CreateFromSimulatedInternalOrders(orders, command.OnlineDatetime, cancellationToken);
  await _unitOfWork.TransactionRepository.BulkInsert(transactions);

  return true.ToResult();
 }

 static List<InternalOrderEntity> BetaMatrixConvertToInternalOrders(
  List<BetaMatrixOrder> orders, StrategyId strategyId, Symbol symbol)
 {
  var currentPosition = 0;
  List<InternalOrderEntity> result = [];

  foreach (var order in orders)
  {
   // Orders are position deltas: positions 2, -1, 0 give Buy 2, Sell 3 and Buy 1. A zero drift
   // falls to Sell with quantity 0.
   var drift = order.Position - currentPosition;

    var internalOrder = InternalOrderEntity.CreateSimulatedOrder(
     strategyId,
     symbol,
     decimal.Parse(order.Price.ToString()),
     Math.Abs(drift),
     drift > 0 ? OrderBs.Buy : OrderBs.Sell,
     DateTimeWrapper.StringToTaiwanTimezoneDateTime(order.Createtime, "yyyy-MM-dd HH:mm:ss")
    );

   result.Add(internalOrder);

   // The next delta is taken against this record's position, not against the sum of emitted
   // quantities.
   currentPosition = order.Position;
  }

  return result;
 }

 static List<BetaMatrixOrder> RemoveUnclosedOrders(List<BetaMatrixOrder> orders)
 {
  // Removes trailing records in place on the passed list until the last has position 0. For
  // example, [1, 0, 2] becomes [1, 0], and a list that never returns to zero becomes empty, so
  // nothing is inserted.
  while (orders.Count > 0 && orders.Last().Position != 0)
  {
   orders.RemoveAt(orders.Count - 1);
  }
  return orders;
 }
}
