/*
 * Defines storage for sites: create, list, update and fetch by id, with no delete.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Domain.Interfaces
{
    public interface ISitesRepository
    {
        void CreateSite(Site site);
        IEnumerable<Site> GetSites();
        void UpdateSite(Site site);
        Site GetSite(int id);
    }
}
