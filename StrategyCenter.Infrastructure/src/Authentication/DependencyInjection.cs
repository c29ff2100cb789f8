/*
 * Registers the JWT token provider and authenticator as singletons, so one shared instance of each
 * serves the whole application.
 */
using Microsoft.Extensions.DependencyInjection;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Infrastructure.Authentication;

public static class DependencyInjection
{
    public static IServiceCollection AddAuthenticationHelper(this IServiceCollection services)
    {
        services.AddSingleton<IJwtProvider, JwtProvider>();
        services.AddSingleton<IJwtAuthenticator, JwtAuthenticator>();

        return services;
    }
}
