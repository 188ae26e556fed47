/*
 * Contract for sites, with no delete; CreateSite takes an administrator's first name, last name,
 * email and phone alongside the Site.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Interfaces
{
    public interface ISitesService
    {
        Site CreateSite(Site site, string adminFirstname, string adminLastname, string adminEmail, string adminPhone);
        IEnumerable<Site> GetSites();
        Site GetSite(int id);
        void UpdateSite(Site site);
    }
}
