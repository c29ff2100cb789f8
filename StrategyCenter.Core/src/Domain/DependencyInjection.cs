/*
 * Registers the domain services through one extension call, which returns the same collection so
 * registrations can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using StrategyCenter.Core.Domain.Services.Implementations;
using StrategyCenter.Core.Domain.Services.Interfaces;

namespace StrategyCenter.Core.Domain;

public static class DependencyInjection
{
    public static IServiceCollection AddDomain(this IServiceCollection services)
    {
        // These services get one instance per scope, such as one per web request, so any state
        // they hold is not shared across scopes.
        services.AddScoped<IStrategyService, StrategyService>();
        services.AddScoped<IUserService, UserService>();
        services.AddScoped<ITransactionService, TransactionService>();
        services.AddScoped<IInstrumentService, InstrumentService>();
        services.AddScoped<IPositionChangeLogService, PositionChangeLogService>();
        services.AddScoped<IPerformanceOverviewService, PerformanceOverviewService>();
        services.AddScoped<IPortfolioService, PortfolioService>();
        services.AddScoped<IContractRollRuleService, ContractRollRuleService>();
        services.AddScoped<IContractSettlementRuleService, ContractSettlementRuleService>();

        // Unlike the others, the order service is a singleton, shared by every scope for the life
        // of the container.
        services.AddSingleton<IOrderService, OrderService>();
        return services;
    }
}
