/*
 * Holds two independent unbounded channels of domain events, one for ordinary handling and one for
 * long-running handling. Writers never wait for space, so queued events are limited only by
 * memory.
 */
using System.Threading.Channels;
using SeldeVia.SharedKernel;

namespace StrategyCenter.Infrastructure.Events;

internal sealed class InMemoryDomainEventQueue
{
    private readonly Channel<IDomainEvent> _eventChannel = Channel.CreateUnbounded<IDomainEvent>();
    private readonly Channel<IDomainEvent> _longRunningEventChannel = Channel.CreateUnbounded<IDomainEvent>();

    public ChannelWriter<IDomainEvent> EventWriter => _eventChannel.Writer;

    public ChannelReader<IDomainEvent> EventReader => _eventChannel.Reader;

    public ChannelWriter<IDomainEvent> LongRunningEventWriter => _longRunningEventChannel.Writer;

    public ChannelReader<IDomainEvent> LongRunningEventReader => _longRunningEventChannel.Reader;
}
