/*
 * Movement query criteria that add an optional cash box, a date range and amount flags to the base
 * paging and sorting fields.
 */
using System;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Filters
{
    public class MovementFilter : BaseFilter
    {
        public int? CashBoxId { get; set; }
        public DateTime? MovementDateFrom { get; set; }
        public DateTime? MovementDateTo { get; set; }
        /// <summary>
        /// Not nullable, so it is 0 when the caller leaves it out.
        /// </summary>
        public int TimezoneOffset { get; set; }
        public int? IsIncomingAmount { get; set; }
        public int? IsOutcomingAmount { get; set; }

    }
}
