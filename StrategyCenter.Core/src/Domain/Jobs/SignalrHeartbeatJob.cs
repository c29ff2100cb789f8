/*
 * Each time it runs, the job asks the strategist notifier to send a heartbeat. It holds no state
 * and does nothing else.
 */
using Coravel.Invocable;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class SignalrHeartbeatJob : IInvocable
{
    private readonly IStrategistNotifier _notifier;

    public SignalrHeartbeatJob(IStrategistNotifier _notifier)
    {
        this._notifier = _notifier;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        await _notifier.Heartbeat();
    }
}
