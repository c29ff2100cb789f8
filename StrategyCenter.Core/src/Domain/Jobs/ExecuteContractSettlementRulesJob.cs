/*
 * Scheduled job that processes contract settlement rules that are due. Each scheduled rule goes to
 * the settlement rule service, and a failure is logged with the serialized rule. Every rule,
 * successful or not, gets an event log entry at Error or Info level. Unlike the roll job, this job
 * does not detach a failed rule from the database context.
 */
using Coravel.Invocable;
using SeldeVia.SharedKernel.Specifications;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.ContractSettlementRules;
using StrategyCenter.Core.Domain.Entities.ContractSettlementRules.Specifications;
using StrategyCenter.Core.Domain.Entities.EventLogs.Event;
using StrategyCenter.Core.Domain.Services.Interfaces;
using System.Text.Json;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class ExecuteContractSettlementRulesJob : IInvocable
{
    readonly ILogger<ExecuteContractSettlementRulesJob> _logger;
    readonly IUnitOfWork _unitOfWork;
    readonly IContractSettlementRuleService _contractSettlementRuleService;
    readonly IMediator _mediator;

    public ExecuteContractSettlementRulesJob(ILogger<ExecuteContractSettlementRulesJob> _logger, IUnitOfWork _unitOfWork,
        IContractSettlementRuleService _contractSettlementRuleService, IMediator _mediator)
    {
        this._logger = _logger;
        this._unitOfWork = _unitOfWork;
        this._contractSettlementRuleService = _contractSettlementRuleService;
        this._mediator = _mediator;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        var spec = new ListScheduledContractSettlementRuleSpecification();
        // Only rules matched by the scheduled specification are processed; an empty list means no
        // event log entry is written.
        var contractSettlementRules = await _unitOfWork.ContractSettlementRuleRepository.ListAsync(spec);

        foreach (var contractSettlementRule in contractSettlementRules)
        {
            // Result-based: a failed rule does not throw, so later rules are still processed.
            var result = await _contractSettlementRuleService.ProcessContractSettlementRuleAsync(contractSettlementRule);
            if (result.IsFailure)
            {
                _logger.LogError("執行結算排程遇到錯誤");
                _logger.LogError("{ContractSettlementRule}, error: {Error}", JsonSerializer.Serialize(contractSettlementRule), result.Error);
            }

            // The message carries the symbol root and contract month, with the error text appended
            // on failure.
            var log = EventLogEntity.Create(
                UserAccount.Administrator,
                IpAddress.Localhost,
                result.IsFailure ? EventLevel.Error : EventLevel.Info,
                EventName.ContractSettlement,
                RequestId.New(),
                GetType().Name,
                string.Empty,
                $"商品根{contractSettlementRule.SymbolRoot} 合約月份{contractSettlementRule.ContractMonth}執行結算 {(result.IsFailure ? "失敗,錯誤訊息: " + result.Error : "成功")}"
            );
            await _mediator.Publish(new CreateLogEvent(log));
        }
    }
}
