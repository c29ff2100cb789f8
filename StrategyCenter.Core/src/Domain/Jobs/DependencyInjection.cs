/*
 * Registers the Coravel scheduler and every job class as transient services, so the scheduler can
 * resolve a new job instance, with its own dependencies, each time the job runs.
 */
using Coravel;
using Microsoft.Extensions.DependencyInjection;

namespace StrategyCenter.Core.Domain.Jobs;

public static class DependencyInjection
{
    public static IServiceCollection AddCoravelJob(this IServiceCollection services)
    {
        services.AddScheduler();
        // Coravel resolves invocables from the container, so a job must be registered here before
        // it can be scheduled.
        services.AddTransient<ExecuteContractRollRulesJob>();
        services.AddTransient<ExecuteContractSettlementRulesJob>();
        services.AddTransient<ArchivePositionChangeLogsJob>();
        services.AddTransient<CalculatePerformanceOverviewsJob>();
        services.AddTransient<CalculatePortfoliosJob>();
        services.AddTransient<MatchUpOrdersJob>();
        services.AddTransient<SignalrHeartbeatJob>();
        services.AddTransient<UpdateInitialCapitalJob>();
        services.AddTransient<ScheduleSettlementJob>();
        services.AddTransient<CleanEventLogsJob>();
        services.AddTransient<PerformanceEvaluationJob>();
        services.AddTransient<CheckAbnormalStrategyJob>();

        return services;
    }
}
