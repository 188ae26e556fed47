/*
 * Stores one string Code/Value setting that belongs to a site through SiteId.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace OilMill_CashBox_Backend.Sites.Domain.Models
{
    public class SiteConfig
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        [ForeignKey("Site")]
        public int SiteId { get; set; }
    }
}
