/*
 * Registers SqlDbContext and IUnitOfWork for the configured database. AddPersistence calls
 * AddDatabaseProvider, which chooses PostgreSQL or SQL Server from
 * ConfigurationHelper.PersistenceOptions and decrypts that provider's connection string. Both
 * registrations are scoped, so a unit of work and the context it wraps are shared within one
 * scope.
 */
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace StrategyCenter.Infrastructure.Persistence;

public static class DependencyInjection
{
    public static IServiceCollection AddPersistence(this IServiceCollection services)
    {
        services
            .AddDatabaseProvider();

        return services;
    }

    private static IServiceCollection AddDatabaseProvider(this IServiceCollection services)
    {
        // The options object is fetched once at registration. Its fields are read inside the
        // lambda, which runs when EF Core builds options for a context.
        var persistenceOptions = ConfigurationHelper.PersistenceOptions;
        services.AddDbContext<SqlDbContext>((serviceProvider, optionsBuilder) =>
        {
            // Only "postgresql", in any letter case, selects Npgsql. Any other value falls through
            // to SQL Server.
            if (persistenceOptions.DatabaseProvider.Equals("postgresql", StringComparison.OrdinalIgnoreCase))
            {
                var connectionString = EncryptHelper.AesDecrypt(persistenceOptions.PostgreSqlOptions.ConnectionString);
                // Each provider reads migrations from its own assembly, so a migration written for
                // one provider does not apply to the other.
                optionsBuilder.UseNpgsql(connectionString, options => { options.MigrationsAssembly("StrategyCenter.Postgres"); });
            }
            else
            {
                // Retry count, timeout and the detailed-error and sensitive-logging switches come
                // only from the SQL Server options. The PostgreSQL branch sets none of them.
                var sqlServerOptions = persistenceOptions.MsSqlOptions;
                var connectionString = EncryptHelper.AesDecrypt(sqlServerOptions.ConnectionString);
                optionsBuilder
                    .UseSqlServer(connectionString, options =>
                    {
                        options.MigrationsAssembly("StrategyCenter.SQLServer");
                        // 配置重试机制，提高容错性
                        options.EnableRetryOnFailure(sqlServerOptions.MaxRetryCount);
                        // 配置查询超时时间
                        options.CommandTimeout(sqlServerOptions.CommandTimeout);
                    })
                    .EnableDetailedErrors(sqlServerOptions.EnableDetailedErrors)
                    .EnableSensitiveDataLogging(sqlServerOptions.EnableSensitiveDataLogging);
            }
        }, ServiceLifetime.Scoped, ServiceLifetime.Scoped);

        // Scoped, like the context, so UnitOfWork is handed the same SqlDbContext as other scoped
        // consumers in that scope.
        services.AddScoped<IUnitOfWork, UnitOfWork>();

        return services;
    }
}
