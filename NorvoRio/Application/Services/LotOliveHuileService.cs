using NorvoRio.Application.Interfaces;
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Interfaces;
using NorvoRio.Domain.Models;
using System.Collections.Generic;

namespace NorvoRio.Application.Services
{
    /// <summary>
    /// Forwards every call to ILotOliveHuileRepository without checks or changes.
    /// </summary>
    public class LotOliveHuileService : ILotOliveHuileService
    {
        /// <summary>
        /// Despite the name, this field holds the lot repository.
        /// </summary>
        private readonly ILotOliveHuileRepository _chargement_OliveRepository;
        public LotOliveHuileService(ILotOliveHuileRepository lotOliveHuileRepository)
        {
            _chargement_OliveRepository = lotOliveHuileRepository;
        }

        public IEnumerable<LotOliveHuile> GetAll(LotOliveHuileFilter filter, out int count)
        {
            return _chargement_OliveRepository.GetAll(filter, out count);
        }

        public LotOliveHuile GetById(int id)
        {
            return _chargement_OliveRepository.GetById(id);
        }

        /// <summary>
        /// No existence check here, unlike the supplier update; what happens for an unknown lot is
        /// up to the repository.
        /// </summary>
        public LotOliveHuile Update(LotOliveHuile lot)
        {
            return _chargement_OliveRepository.Update(lot);
        }
    }
}
