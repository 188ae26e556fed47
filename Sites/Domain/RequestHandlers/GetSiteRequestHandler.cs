/*
 * Answers a GetSiteRequest by loading one site from the repository by id.
 */
using System.Threading.Tasks;
using OilMill_CashBox_Backend.Core.Bus;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using OilMill_CashBox_Backend.Sites.Domain.Requests;

namespace OilMill_CashBox_Backend.Sites.Domain.RequestHandlers
{
    public class GetSiteRequestHandler : IRequestHandler<GetSiteRequest>
    {
        private readonly ISitesRepository _repository;

        /// <summary>
        /// The repository is injected and kept for every call.
        /// </summary>
        public GetSiteRequestHandler(ISitesRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// The declared return type is the non-generic Task, but the object is a completed
        /// Task&lt;Site&gt;, so callers must cast to read the site; the lookup runs synchronously.
        /// </summary>
        public Task Handle(GetSiteRequest request)
        {
            return Task.FromResult<Site>(_repository.GetSite(request.SiteId));
        }
    }
}
