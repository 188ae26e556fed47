/*
 * Answers a GetSitesRequest with a lightweight list of all sites.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OilMill_CashBox_Backend.Core.Bus;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using OilMill_CashBox_Backend.Sites.Domain.Requests;

namespace OilMill_CashBox_Backend.Sites.Domain.RequestHandlers
{
    public class GetSitesRequestHandler : IRequestHandler<GetSitesRequest>
    {
        private readonly ISitesRepository _repository;

        public GetSitesRequestHandler(ISitesRepository repository)
        {
            _repository = repository;
        }
        public Task Handle(GetSitesRequest request)
        {

            // Each site is copied into a new Site holding only Id and Name, so other properties
            // keep their defaults. ToList runs the query before the result is wrapped. The
            // completed Task<List<Site>> is returned as a plain Task, so callers must cast to
            // reach the list.
            return Task.FromResult<List<Site>>( _repository.GetSites().Select(s => new Site
            {
                Id = s.Id,
                Name = s.Name
            }).ToList());
        }
        
    }
}
