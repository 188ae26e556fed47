/*
 * Event subclass carrying an updated variety's Id, Name and Code, plus the integer CultureId it
 * points to.
 */
using OilMill_CashBox_Backend.Core.Events;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Events
{
    public class GlobalVarietyUpdatedEvent : Event
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int CultureId { get; set; }
    }
}
