/*
 * Wraps one SignalR HubConnection behind ISignalRConnection. Callers may set a token with
 * WithToken, then call Build with the hub URL, then StartAsync. Build enables automatic reconnect
 * using RetryPolicy and attaches handlers that only log close and reconnect events. The
 * InvokeAsync overloads send only while the state is Connected. Otherwise they return default or
 * do nothing, so a disconnected hub looks like a null result rather than an error.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Infrastructure.SignalR;

public sealed class SignalRConnection : ISignalRConnection
{
    private ILogger<SignalRConnection> _logger;
    private HubConnection? _hubConnection;
    private string? _token;

    public SignalRConnection(ILogger<SignalRConnection> _logger)
    {
        this._logger = _logger;
    }

    public ISignalRConnection WithToken(string token)
    {
        _token = token;
        return this;
    }

    public ISignalRConnection Build(string url)
    {
        // The token provider reads the _token field each time a token is requested, so a later
        // WithToken call affects subsequent connects and reconnects.
        _hubConnection = new HubConnectionBuilder()
            .WithUrl(url, options => options.AccessTokenProvider = () => Task.FromResult(_token))
            .WithAutomaticReconnect(new RetryPolicy())
            .Build();

        _hubConnection.Closed += OnClosed;
        _hubConnection.Reconnecting += OnReconnecting;
        _hubConnection.Reconnected += OnReconnected;

        return this;
    }

    public async Task StartAsync()
    {
        // Both a connection that was never built and one that is already Connected reach the else
        // branch and throw ArgumentNullException.
        if (_hubConnection is not null && _hubConnection.State != HubConnectionState.Connected)
            await _hubConnection.StartAsync();
        else
            throw new ArgumentNullException("The connection has not been initialized yet.");
    }

    public async Task StopAsync()
    {
        // The handlers are detached before stopping, so this deliberate stop is not logged by
        // OnClosed. A connection in any state other than Connected, such as Reconnecting, is left
        // as it is.
        if (_hubConnection is not null && _hubConnection.State == HubConnectionState.Connected)
        {
            _hubConnection.Closed -= OnClosed;
            _hubConnection.Reconnecting -= OnReconnecting;
            _hubConnection.Reconnected -= OnReconnected;

            await _hubConnection.StopAsync();
        }
    }

    /// <summary>
    /// When the hub is not Connected, nothing is sent and default(TResult) is returned, which is
    /// null for reference types.
    /// </summary>
    public async Task<TResult?> InvokeAsync<TResult>(string methodName, object arg1)
    {
        if (_hubConnection is not null && _hubConnection.State == HubConnectionState.Connected)
        {
            return await _hubConnection.InvokeAsync<TResult>(methodName, arg1);
        }
        return default;
    }

    public async Task<TResult?> InvokeAsync<TResult>(string methodName, object arg1, object arg2)
    {
        if (_hubConnection is not null && _hubConnection.State == HubConnectionState.Connected)
        {
            return await _hubConnection.InvokeAsync<TResult>(methodName, arg1, arg2);
        }
        return default;
    }

    public async Task InvokeAsync(string methodName, object arg1)
    {
        if (_hubConnection is not null && _hubConnection.State == HubConnectionState.Connected)
        {
            await _hubConnection.InvokeAsync(methodName, arg1);
        }
    }

    public async Task InvokeAsync(string methodName, object arg1, object arg2)
    {
        if (_hubConnection is not null && _hubConnection.State == HubConnectionState.Connected)
        {
            await _hubConnection.InvokeAsync(methodName, arg1, arg2);
        }
    }

    /// <summary>
    /// A null exception means the connection closed without an error. A non-null exception means it
    /// dropped, and its message is logged.
    /// </summary>
    private Task OnClosed(Exception? exception)
    {
        if (exception == null)
            _logger.LogInformation("The user voluntarily disconnects.");
        else
            _logger.LogInformation("Disconnect from server, Error message: {Error}", exception.Message);

        return Task.CompletedTask;
    }

    private Task OnReconnecting(Exception? exception)
    {
        _logger.LogInformation("Attempting to reconnect with the server.");
        return Task.CompletedTask;
    }

    private Task OnReconnected(string? connectId)
    {
        _logger.LogInformation("Connection successfully restored.");
        return Task.CompletedTask;
    }
}
