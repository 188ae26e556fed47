/*
 * Analytical assignment: an id, a label and the site it belongs to.
 */
namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class AnalyticalAssignment
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public int SiteId { get; set; }
    }
}
