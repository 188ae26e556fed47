/*
 * Manages sites through the repository and, on creation, publishes a SiteCreatedEvent on the event
 * bus carrying the new site's id and name plus the administrator's contact details. Reads and
 * updates are plain forwards to the repository.
 */
using OilMill_CashBox_Backend.Core.Bus;
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Events;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Services
{
    public class SitesService : ISitesService
    {
        private readonly ISitesRepository _sitesRepository;
        private readonly IEventBus _bus;

        public SitesService(ISitesRepository sitesRepository, IEventBus bus) {
            _sitesRepository = sitesRepository;
            _bus = bus;
        }

        public Site CreateSite(Site site, string adminFirstname, string adminLastname, string adminEmail, string adminPhone)
        {
            // Persisting comes first: site.Id is read only afterwards, so any id the repository
            // sets on this object is what the event carries, and if this call throws, no event is
            // published.
            _sitesRepository.CreateSite(site);

            var newSiteEvent = new SiteCreatedEvent()
            {
                SiteId = site.Id,
                Site = site.Name,
                Firstname = adminFirstname,
                Lastname = adminLastname,
                Email = adminEmail,
                Phone = adminPhone
            };

            // The admin fields travel only in the event; nothing here stores them on the site.
            _bus.Publish(newSiteEvent);

            // Returns the same instance that was passed in, not a fresh copy.
            return site;
        }

        public IEnumerable<Site> GetSites()
        {
            return _sitesRepository.GetSites();
        }

        public Site GetSite(int id)
        {
            return _sitesRepository.GetSite(id);
        }

        public void UpdateSite(Site site)
        {
            _sitesRepository.UpdateSite(site);
        }
    }
}
