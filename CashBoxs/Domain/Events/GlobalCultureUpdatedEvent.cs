/*
 * Event subclass carrying the Id, Name, Code and Type of an updated culture record.
 */
using OilMill_CashBox_Backend.Core.Events;
using System;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Events
{
    public class GlobalCultureUpdatedEvent : Event
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Type { get; set; }
    }
}
