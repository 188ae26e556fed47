/*
 * Holds page, page size, sort column and sort direction values that the derived filters inherit.
 */
namespace OilMill_CashBox_Backend.NorvoRio.Domain.Filters
{
    public class BaseFilter
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public string SortColumn { get; set; }
        public string SortDirection { get; set; }
    }
}
