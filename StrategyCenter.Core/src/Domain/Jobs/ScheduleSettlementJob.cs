/*
 * Fetches settlement prices for the current time and sends one create-settlement-rule command per
 * accepted entry through the mediator. It logs success or the returned error for each command, and
 * a failure does not stop the loop. The whole job is skipped for two configured organizations.
 * When a "TX" entry exists, its contract month and settlement price are copied to three more
 * symbol roots before filtering, so those roots get rules with the same values.
 */
using Coravel.Invocable;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.ContractSettlementRules.Create;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class ScheduleSettlementJob : IInvocable
{
    private readonly ILogger<ScheduleSettlementJob> _logger;
    private readonly IMediator _mediator;
    private readonly IMarketDataProvider _marketDataProvider;

    public ScheduleSettlementJob(
        ILogger<ScheduleSettlementJob> _logger,
        IMediator _mediator,
        IMarketDataProvider _marketDataProvider)
    {
        this._logger = _logger;
        this._mediator = _mediator;
        this._marketDataProvider = _marketDataProvider;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        if (ConfigurationHelper.OrganizationEquals(Organization.Evtavik.Name) || ConfigurationHelper.OrganizationEquals(Organization.Velrorex.Name))
        {
            return;
        }

        List<SettlementPriceInfo> settlementPriceInfos = await _marketDataProvider.GetSettlementPriceInfosAsync(
            DateTimeWrapper.Now);

        // Find returns only the first "TX" entry, so only that one is copied.
        SettlementPriceInfo? taiexFuturesSettlementPriceInfo = settlementPriceInfos.Find(info => info.SymbolRoot == "TX");
        if (taiexFuturesSettlementPriceInfo is not null)
        {
            // The copies are added to the same list, so they go through the same filter below as
            // the fetched entries.
            settlementPriceInfos.Add(new SettlementPriceInfo()
            {
                SymbolRoot = SymbolRoot.Options.Value,
                ContractMonth = taiexFuturesSettlementPriceInfo.ContractMonth,
                SettlementPrice = taiexFuturesSettlementPriceInfo.SettlementPrice
            });
            settlementPriceInfos.Add(new SettlementPriceInfo()
            {
                SymbolRoot = "MTX",
                ContractMonth = taiexFuturesSettlementPriceInfo.ContractMonth,
                SettlementPrice = taiexFuturesSettlementPriceInfo.SettlementPrice
            });
            settlementPriceInfos.Add(new SettlementPriceInfo()
            {
                SymbolRoot = "TMX",
                ContractMonth = taiexFuturesSettlementPriceInfo.ContractMonth,
                SettlementPrice = taiexFuturesSettlementPriceInfo.SettlementPrice
            });
        }

        // Keeps entries whose contract month is exactly six characters long, plus every entry for
        // the options root whatever its month length. The query is lazy and runs when the loop
        // enumerates it.
        IEnumerable<SettlementPriceInfo> validInfos = settlementPriceInfos
            .Where(info =>
                info.ContractMonth.Length == 6 ||
                info.SymbolRoot == SymbolRoot.Options.Value);

        foreach (SettlementPriceInfo info in validInfos)
        {
            // DateTimeWrapper.Now is read again for each command, so commands in one run can carry
            // slightly different times.
            var command = new CreateContractSettlementRuleCommand(
                info.SymbolRoot,
                info.ContractMonth,
                info.SettlementPrice,
                DateTimeWrapper.Now);

            var result = await _mediator.Send(command);
            if (result.IsSuccess)
            {
                _logger.LogInformation(
                    "Schedule {Command} settlement rule successfully",
                    command);
            }
            else
            {
                _logger.LogWarning(
                   "Failed to schedule {Command} settlement rule. reason:{Error}",
                   command,
                   result.Error);
            }
        }
    }
}
