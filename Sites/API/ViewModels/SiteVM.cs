/*
 * A site as the API returns it, with both logos as strings and its configs as domain SiteConfig
 * objects.
 */
using System.Collections.Generic;
using OilMill_CashBox_Backend.Sites.Domain.Models;

namespace OilMill_CashBox_Backend.Sites.API.ViewModels
{
    public class SiteVM
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Logo { get; set; }
        public string LogoWide { get; set; }
        public List<SiteConfig> SiteConfigs { get; set; }
    }
}
