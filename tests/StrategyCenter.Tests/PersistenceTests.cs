/*
 * Checks the PostgreSQL migrations, the seed and the repositories against databases built by the
 * shared ProgramFixture. The first test migrates a database of its own and compares the EF model's
 * columns with the ones the database actually has. It then runs the seed twice to show that the
 * second run adds nothing. The other tests create strategies, signals, portfolios and trades
 * through IUnitOfWork, and each InScope call gets a fresh DI scope, so a later check reads the
 * database rather than entities an earlier scope still tracks.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.Portfolios.Specifications;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Infrastructure.Events;
using StrategyCenter.Infrastructure.Persistence;

namespace StrategyCenter.Tests;

/// <summary>The PostgreSQL migrations and seed, and the repositories' immediate writes.</summary>
[Collection(nameof(ProgramCollection))]
public sealed class PersistenceTests(ProgramFixture program)
{
    /// <summary>
    /// The one symbol that every signal and trade in these tests is recorded under.
    /// </summary>
    private static readonly Symbol Tx = Symbol.From("TX-2612").Value;

    [Fact]
    public async Task Migrations_build_the_models_schema_on_an_empty_database_and_the_seed_fills_it_once()
    {
        // A database of its own, recreated so the migrations start from nothing and the database
        // the other tests share is left alone.
        var database = ProgramFixture.Database + "_migrations";
        await ProgramFixture.RecreateDatabase(database);
        // The context as AddPersistence registers it, with the settings pointed at the empty database.
        var shared = program.Factory.Services.GetRequiredService<IConfiguration>();
        // ConfigurationHelper holds process-wide settings, so the connection string is swapped in
        // only for as long as AddPersistence reads it.
        ConfigurationHelper.Initialize(new ConfigurationBuilder().AddConfiguration(shared)
            .AddInMemoryCollection(new Dictionary<string, string?> { ["PersistenceOptions:PostgreSqlOptions:ConnectionString"] = ProgramFixture.EncryptConnectionString(database) })
            .Build());
        var services = new ServiceCollection().AddLogging();
        // The finally puts the shared settings back even if registration throws, or every later
        // test would connect to the migrations database.
        try { services.AddPersistence().AddDomainEvents(); }
        finally { ConfigurationHelper.Initialize(shared); }
        await using var provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<SqlDbContext>();

        await context.Database.MigrateAsync();
        // Seven is the number of migrations this test expects to be applied, so adding a migration
        // means raising it.
        Assert.Equal(7, (await context.Database.GetAppliedMigrationsAsync()).Count());
        // Every table and column of the model, with its nullability, is what the migrations built.
        var model = context.Model.GetRelationalModel().Tables
            .SelectMany(t => t.Columns.Select(c => $"{t.Name}.{c.Name} {(c.IsNullable ? "null" : "not null")}"))
            .Order().ToList();
        // Both sides use the same "table.column null|not null" format and sort order, so any
        // missing, extra or differently nullable column makes the lists differ.
        Assert.Equal(model, await Columns(database));

        // A local function, so each call queries the database again and sees what the seed has
        // written since.
        int[] Counts() => [context.Set<MarketHoursEntity>().Count(), context.Set<InstrumentEntity>().Count(), context.Set<UserEntity>().Count(), context.Set<TradingSymbolRootEntity>().Count()];
        DbInitializer.Initialize(context);
        Assert.Equal([11, 47, 1, 18], Counts());
        Assert.True(context.Set<UserEntity>().Single().Id == UserAccount.From("test001").Value);
        // The seed runs a second time, and the unchanged counts below show it adds no duplicates.
        DbInitializer.Initialize(context);
        Assert.Equal([11, 47, 1, 18], Counts());
    }

    [Fact]
    public async Task A_strategy_saved_through_the_unit_of_work_raises_the_event_that_makes_its_overviews()
    {
        // Both strategies share the user, the TX root and the settings; only their names differ.
        StrategyEntity Strategy(string name) => StrategyEntity.Create(name, name, UserAccount.From("test001").Value, SymbolRoot.From("TX").Value,
            ["TXF"], "test", 1, BarType.Minutes, 100000, Currency.TWD, 5, 3);
        var strategy = Strategy("persist-event");
        await InScope(async unitOfWork =>
        {
            unitOfWork.StrategyRepository.Add(strategy);
            await unitOfWork.CommitAsync();
        });

        // The overviews are made by a handler of the strategy's event and may land after the
        // commit. Eventually retries, and each retry opens a new scope, until there are 10 rows
        // for this strategy.
        await ProgramFixture.Eventually(() => InScope(async unitOfWork =>
            await unitOfWork.PerformanceOverviewRepository.CountAsync(o => o.StrategyId == strategy.Id) == 10));

        // In a transaction, a change the database refuses at its commit (a root the seed holds) stores
        // none of the transaction's changes.
        var rolledBack = Strategy("persist-rolled-back");
        await InScope(async unitOfWork =>
        {
            await unitOfWork.BeginTransactionAsync();
            unitOfWork.StrategyRepository.Add(rolledBack);
            // This commit writes the strategy inside the open transaction. The check below shows
            // it is not kept when the transaction's commit fails.
            await unitOfWork.CommitAsync();
            unitOfWork.TradingSymbolRootRepository.Add(TradingSymbolRootEntity.Create(SymbolRoot.From("TXF").Value, "大台指期"));
            await Assert.ThrowsAsync<DbUpdateException>(() => unitOfWork.CommitTransactionAsync());
        });
        // A new scope, so the check asks the database and not the entity this scope still holds.
        Assert.False(await InScope(unitOfWork => unitOfWork.StrategyRepository.AnyAsync(s => s.Id == rolledBack.Id)));
    }

    [Fact]
    public async Task Upserts_insert_then_update_by_key_and_pages_count_the_whole_filter()
    {
        var id = StrategyId.From(await program.NewStrategy("persist-upsert"));
        var day = new DateTime(2026, 1, 5, 0, 0, 0, DateTimeKind.Utc);

        // Each call in its own scope, as each request or job has: the second finds the row in the database.
        await InScope(u => u.StrategySignalRepository.Upsert(StrategySignalEntity.Create(id, Tx, 100, 1, day, day), s => s.Id));
        // The key selector is the signal's Id, which is the strategy id, so this second call
        // updates the same row to price 200 and position -1 rather than adding a second row.
        await InScope(u => u.StrategySignalRepository.Upsert(StrategySignalEntity.Create(id, Tx, 200, -1, day, day), s => s.Id));
        await InScope(u => u.PortfolioRepository.UpsertRange([PortfolioEntity.Create(id, day, 1, 1, 2, 1, 1, 2), PortfolioEntity.Create(id, day.AddDays(1))]));
        // The day+1 row from the previous call is updated to these values and a day+2 row is
        // added, which leaves three rows: day, day+1 and day+2.
        await InScope(u => u.PortfolioRepository.UpsertRange([PortfolioEntity.Create(id, day.AddDays(1), 5, 5, 10, 5, 5, 10), PortfolioEntity.Create(id, day.AddDays(2))]));

        await InScope(async unitOfWork =>
        {
            var signal = Assert.Single(await unitOfWork.StrategySignalRepository.ListAsync(s => s.Id == id));
            Assert.Equal((200m, -1), (signal.Price, signal.Position));

            var page = await unitOfWork.PortfolioRepository.GetPaginationResultAsync(
                new ListPortfoliosSpecification(id, day, day.AddDays(9)), new PaginationQuery(2, 2));
            // Page 2 of size 2 over the three rows in range gives TotalCount 3, TotalPages
            // ceil(3/2) = 2, and a single row on that page.
            Assert.Equal((3, 2, 2, 2), (page.TotalCount, page.TotalPages, page.Page, page.PageSize));
            // The row on the last page is day+2, so the rows are paged in date order.
            Assert.Equal(day.AddDays(2), Assert.Single(page.Data).Datetime);
            var updated = (await unitOfWork.PortfolioRepository.ListAsync(p => p.StrategyId == id)).Single(p => p.Datetime == day.AddDays(1));
            Assert.Equal(10m, updated.NetPnl);
        });
    }

    [Fact]
    public async Task Transactions_bulk_insert_then_archive_the_closed_group_only_then_bulk_update_and_remove()
    {
        var id = StrategyId.From(await program.NewStrategy("persist-bulk"));
        // Each trade has price 23000 plus its minute, zero commission and tax, and quantity 1.
        TransactionEntity Trade(int minute, OrderBs bs) => TransactionEntity.CreateFromSimulatedOrder(id, Tx, 23000 + minute, Commission.From(0).Value,
            Tax.From(0).Value, new DateTime(2026, 12, 1, 1, minute, 0, DateTimeKind.Utc), 1, bs, PositionType.Auto).SetSimulated(false);
        // Bought and sold back (closed), then bought again (open).
        var trades = new[] { Trade(1, OrderBs.Buy), Trade(2, OrderBs.Sell), Trade(3, OrderBs.Buy) };

        await InScope(async unitOfWork =>
        {
            await unitOfWork.TransactionRepository.BulkInsert(trades);
            Assert.Equal(3, await unitOfWork.TransactionRepository.CountAsync(t => t.StrategyId == id));
        });
        using (var scope = program.Factory.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<ITransactionService>().ArchiveTransactionsAsync(id, Tx, trades[2].Id);
        await InScope(async unitOfWork =>
        {
            var tracked = await unitOfWork.TransactionRepository.ListAsync(t => t.StrategyId == id);
            // The bought-and-sold pair shares group 1, while the open buy keeps -1.
            Assert.Equal([1, 1, -1], tracked.OrderBy(t => t.Id).Select(t => t.ArchivedGroupId));

            // The rows change at once, and the entities this scope tracks follow them.
            Assert.Equal(3, await unitOfWork.TransactionRepository.BulkUpdateAsync(t => t.StrategyId == id, s => s.SetProperty(t => t.Price, 1m)));
            Assert.All(tracked, t => Assert.Equal(1m, t.Price));
            // The count returned is the number of rows deleted: all three trades of this strategy.
            Assert.Equal(3, await unitOfWork.TransactionRepository.BulkRemoveAsync(t => t.StrategyId == id));
            await unitOfWork.CommitAsync();
            // This query goes to the database, so it finds no trade of this strategy left.
            Assert.False(await unitOfWork.TransactionRepository.AnyAsync(t => t.StrategyId == id));
        });
    }

    /// <summary>
    /// Each call gets its own scope, and so its own unit of work and context, which are disposed
    /// when the action finishes.
    /// </summary>
    private async Task InScope(Func<IUnitOfWork, Task> action)
    {
        using var scope = program.Factory.Services.CreateScope();
        await action(scope.ServiceProvider.GetRequiredService<IUnitOfWork>());
    }

    /// <summary>
    /// The bool form serves Eventually and the assertions that read a single answer.
    /// </summary>
    private async Task<bool> InScope(Func<IUnitOfWork, Task<bool>> condition)
    {
        using var scope = program.Factory.Services.CreateScope();
        return await condition(scope.ServiceProvider.GetRequiredService<IUnitOfWork>());
    }

    private static async Task<List<string>> Columns(string database)
    {
        await using var connection = new NpgsqlConnection(ProgramFixture.ConnectionString(database));
        await connection.OpenAsync();
        // The query reads information_schema directly, apart from EF. It skips the migrations
        // history table because that table is not in the model.
        await using var command = new NpgsqlCommand("SELECT table_name, column_name, is_nullable FROM information_schema.columns WHERE table_schema = 'public' AND table_name <> '__EFMigrationsHistory'", connection);
        await using var reader = await command.ExecuteReaderAsync();
        var columns = new List<string>();
        while (await reader.ReadAsync())
            columns.Add($"{reader.GetString(0)}.{reader.GetString(1)} {(reader.GetString(2) == "YES" ? "null" : "not null")}");
        return columns.Order().ToList();
    }
}
