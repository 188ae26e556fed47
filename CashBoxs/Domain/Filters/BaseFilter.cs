/*
 * Shared paging and sorting fields; unset Page and PageSize default to 0.
 */
namespace OilMill_CashBox_Backend.CashBoxs.Domain.Filters
{
    public class BaseFilter
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public string SortColumn { get; set; }
        public string SortDirection { get; set; }
    }
}
