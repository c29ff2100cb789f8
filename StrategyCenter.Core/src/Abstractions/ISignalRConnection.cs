/*
 * Fluent wrapper over a SignalR hub connection: set a token, build against a URL, start, invoke
 * hub methods with one or two arguments, and stop. WithToken and Build return the connection, so
 * calls can be chained.
 */
namespace StrategyCenter.Core.Abstractions;

public interface ISignalRConnection
{
    ISignalRConnection WithToken(string token);

    ISignalRConnection Build(string url);

    Task StartAsync();

    Task StopAsync();

    Task<TResult> InvokeAsync<TResult>(string methodName, object arg1);

    Task<TResult> InvokeAsync<TResult>(string methodName, object arg1, object arg2);
    Task InvokeAsync(string methodName, object arg1);
    Task InvokeAsync(string methodName, object arg1, object arg2);
}
