/*
 * Request carrying the id of the site to load.
 */
using OilMill_CashBox_Backend.Core.Events;

namespace OilMill_CashBox_Backend.Sites.Domain.Requests
{
    public class GetSiteRequest : Request
    {
        public int SiteId { get; set; }
    }
}
