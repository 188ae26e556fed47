/*
 * Extends BaseFilter with a nullable lot number and two strings. Each stays null until set.
 */
using OilMill_CashBox_Backend.NorvoRio.Domain.Filters;

namespace NorvoRio.Domain.Filters
{
    public class LotOliveHuileFilter : BaseFilter
    {
        public int? NumLot { get; set; }
        public string NumQuitance { get; set; }
        public string StatuHuile { get; set; }
    }
}
