/*
 * Sets the automatic-reconnect delay in bands of 50 attempts: 5 seconds for attempts 0–49, 30
 * seconds for 50–249, then one minute. It never returns null, so reconnection never gives up.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace StrategyCenter.Infrastructure.SignalR;

public sealed class RetryPolicy : IRetryPolicy
{
    public TimeSpan? NextRetryDelay(RetryContext retryContext)
    {
        var retryBand = retryContext.PreviousRetryCount / 50;

        return retryBand switch
        {
            < 1 => TimeSpan.FromSeconds(5),
            < 5 => TimeSpan.FromSeconds(30),
            _ => TimeSpan.FromMinutes(1)
        };
    }
}
