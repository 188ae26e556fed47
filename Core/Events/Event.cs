/*
 * Base of all bus events; Publish accepts only its subclasses.
 */
namespace OilMill_CashBox_Backend.Core.Events
{
    public abstract class Event
    {
    }
}
