/*
 * Form data for creating a site: a name, two logo uploads and its config entries, plus a first
 * name, last name, email and phone, the same kind of fields SiteCreatedEvent carries.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using OilMill_CashBox_Backend.Sites.Domain.Models;

namespace OilMill_CashBox_Backend.Sites.API.CreationModels
{
    public class SiteCM
    {
        public string Name { get; set; }
        public IFormFile Logo { get; set; }
        public IFormFile LogoWide { get; set; }
        public List<SiteConfig> SiteConfigs { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
        public string AdminPhone { get; set; }
    }
}
