/*
 * Creates, lists, loads and updates sites together with their SiteConfigs collection through the
 * shared SitesContext.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.Sites.Data.Context;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;

namespace OilMill_CashBox_Backend.Sites.Data.Repository
{
    public class SitesRepository : ISitesRepository
    {
        public readonly SitesContext _ctx;

        public SitesRepository(SitesContext ctx)
        {
            _ctx = ctx;
        }

        public void CreateSite(Site site)
        {
            _ctx.Sites.Add(site);
            _ctx.SaveChanges();
        }

        public IEnumerable<Site> GetSites()
        {
            return _ctx.Sites;
        }

        public void UpdateSite(Site siteUpdated)
        {
            // Configurations are replaced as a whole: every stored row for the site is marked for
            // removal and the supplied set is added. The single SaveChanges below commits the
            // removals, additions and site changes together.
            _ctx.SiteConfigs.RemoveRange(_ctx.SiteConfigs.Where(pc => pc.SiteId == siteUpdated.Id));
            _ctx.SiteConfigs.AddRange(siteUpdated.SiteConfigs);

            _ctx.Attach(siteUpdated);
            _ctx.Sites.Update(siteUpdated);
            _ctx.SaveChanges();
        }

        public Site GetSite(int id)
        {
            // AsNoTracking returns an entity the context does not track, and Include loads its
            // SiteConfigs in the same query.
            return _ctx.Sites.AsNoTracking().Include(s => s.SiteConfigs).Where(s => s.Id == id).FirstOrDefault();
        }
    }
}
