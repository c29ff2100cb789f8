/*
 * Registers MediatR with the request handlers found in this assembly, so handlers added here are
 * picked up by scanning without separate registration.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace StrategyCenter.Core.UseCases;

public static class DependencyInjection
{
    public static IServiceCollection AddUseCases(this IServiceCollection services)
    {
        var assembly = typeof(DependencyInjection).Assembly;

        services.AddMediatR(configuration =>
        {
            configuration.RegisterServicesFromAssembly(assembly);
        });

        return services;
    }
}
