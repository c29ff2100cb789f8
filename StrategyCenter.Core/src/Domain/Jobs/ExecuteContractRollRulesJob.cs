/*
 * Scheduled job that processes contract roll rules that are due. It passes each scheduled rule to
 * the contract roll rule service. For every rule, it publishes an event log entry whose level and
 * message reflect the result. A failed rule is logged in serialized form and detached from the
 * database context, and the loop goes on to the next rule.
 */
using Coravel.Invocable;
using SeldeVia.SharedKernel.Specifications;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.ContractRollRules;
using StrategyCenter.Core.Domain.Entities.ContractRollRules.Specifications;
using StrategyCenter.Core.Domain.Entities.EventLogs.Event;
using StrategyCenter.Core.Domain.Services.Interfaces;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class ExecuteContractRollRulesJob : IInvocable
{
    readonly ILogger<ExecuteContractRollRulesJob> _logger;
    readonly IUnitOfWork _unitOfWork;
    readonly IContractRollRuleService _contractRollRuleService;
    readonly IMediator _mediator;

    public ExecuteContractRollRulesJob(ILogger<ExecuteContractRollRulesJob> _logger, IUnitOfWork _unitOfWork,
        IContractRollRuleService _contractRollRuleService, IMediator _mediator)
    {
        this._logger = _logger;
        this._unitOfWork = _unitOfWork;
        this._contractRollRuleService = _contractRollRuleService;
        this._mediator = _mediator;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        var spec = new ListScheduledContractRollRuleSpecification();
        // An empty list means the job publishes no event log entry at all.
        var contractRollRules = await _unitOfWork.ContractRollRuleRepository.ListAsync(spec);

        foreach (var contractRollRule in contractRollRules)
        {
            var result = await _contractRollRuleService.ProcessContractRollRuleAsync(contractRollRule);
            // Failures come back as a result value rather than an exception, so later rules still
            // run; only an exception thrown by the service or the mediator stops the loop.
            if (result.IsFailure)
            {
                _logger.LogError("執行轉倉排程遇到錯誤");
                _logger.LogError("{ContractRollRule}, error: {Error}", JsonSerializer.Serialize(contractRollRule), result.Error);
                // 出現錯誤就不要存取到記憶體，避免決策引擎拿去用
                _unitOfWork.Context.Entry(contractRollRule).State = EntityState.Detached;
            }

            // Logged for success and failure alike; the message names the symbol root and previous
            // contract month, with the error text appended on failure.
            var log = EventLogEntity.Create(
                UserAccount.Administrator,
                IpAddress.Localhost,
                result.IsFailure ? EventLevel.Error : EventLevel.Info,
                EventName.ContractRoll,
                RequestId.New(),
                GetType().Name,
                string.Empty,
                $"商品根{contractRollRule.SymbolRoot} 合約月份{contractRollRule.PreviousContractMonth}執行轉倉 {(result.IsFailure ? "失敗,錯誤訊息: " + result.Error : "成功")}"
            );
            await _mediator.Publish(new CreateLogEvent(log));
        }
    }
}
