/*
 * Hour figures for one site over a date range from StartDate to EndDate, with a Ramadan flag and
 * separate NbrHours and NbrHours_WE counts.
 */
using System;

namespace OilMill_CashBox_Backend.Sites.Domain.Models
{
    public class WorkingHours
    {
        public int Id { get; set; }
        public int SiteId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsRamadan { get; set; }
        public double NbrHours { get; set; }
        public double NbrHours_WE { get; set; }
    }
}
