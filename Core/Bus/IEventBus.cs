/*
 * Publishes an event derived from Event to the handlers registered for its type.
 */
using OilMill_CashBox_Backend.Core.Events;

namespace OilMill_CashBox_Backend.Core.Bus
{
    public interface IEventBus
    {
        void Publish<T>(T @event) where T : Event;
    }
}
