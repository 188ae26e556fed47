/*
 * A site with a name, two logo strings and its configuration entries as a navigation collection.
 */
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Domain.Models
{
    public class Site
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Logo { get; set; }
        public string LogoWide { get; set; }
        public ICollection<SiteConfig> SiteConfigs { get; set; }
    }
}
