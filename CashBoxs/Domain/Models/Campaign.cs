/*
 * Campaign period with a label, start and end dates, and an IsCurrent flag.
 */
using System;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class Campaign
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public Boolean IsCurrent { get; set; }
    }
}
