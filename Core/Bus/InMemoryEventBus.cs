using System;
using Microsoft.Extensions.DependencyInjection;
using OilMill_CashBox_Backend.Core.Events;

namespace OilMill_CashBox_Backend.Core.Bus
{
    /// <summary>
    /// In-process bus: a published event is handed, in the caller's scope, to every handler
    /// registered for its type.
    /// </summary>
    public class InMemoryEventBus : IEventBus
    {
        private readonly IServiceProvider _serviceProvider;

        public InMemoryEventBus(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public void Publish<T>(T @event) where T : Event
        {
            foreach (var handler in _serviceProvider.GetServices<IEventHandler<T>>())
            {
                handler.Handle(@event).GetAwaiter().GetResult();
            }
        }
    }
}
