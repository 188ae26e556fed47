/*
 * Handles one event type asynchronously; the in modifier lets a handler of a base event stand in
 * for a derived one.
 */
using System.Threading.Tasks;
using OilMill_CashBox_Backend.Core.Events;

namespace OilMill_CashBox_Backend.Core.Bus
{
    public interface IEventHandler<in TEvent> where TEvent : Event
    {
        Task Handle(TEvent @event);
    }
}
