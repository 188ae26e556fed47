/*
 * Adds three nullable criteria to the inherited paging and sorting fields. The using is needed
 * because BaseFilter sits in a different namespace.
 */
using OilMill_CashBox_Backend.NorvoRio.Domain.Filters;
using System;

namespace NorvoRio.Domain.Filters
{
    public class ChargementOliveFilter : BaseFilter
    {
        public int? SupplierId { get; set; }
        public DateTime? Date { get; set; }
        public bool? IsCounted { get; set; }
    }
}
