/*
 * Implements the oil lot service as a pass-through: each method hands its arguments to the
 * injected repository and returns its result, with no validation or state of its own.
 */
using NorvoRio.Application.Interfaces;
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Interfaces;
using NorvoRio.Domain.Models;
using System.Collections.Generic;

namespace NorvoRio.Application.Services
{
    public class LotOliveHuileService : ILotOliveHuileService
    {
        private readonly ILotOliveHuileRepository _lotOliveHuileRepository;
        public LotOliveHuileService(ILotOliveHuileRepository lotOliveHuileRepository)
        {
            _lotOliveHuileRepository = lotOliveHuileRepository;
        }

        public IEnumerable<LotOliveHuile> GetAll(LotOliveHuileFilter filter, out int count)
        {
            return _lotOliveHuileRepository.GetAll(filter, out count);
        }

        public LotOliveHuile GetById(int id)
        {
            return _lotOliveHuileRepository.GetById(id);
        }

        /// <summary>
        /// No stored record is read first, so every field of the given lot reaches the repository
        /// as sent.
        /// </summary>
        public LotOliveHuile Update(LotOliveHuile lot)
        {
            return _lotOliveHuileRepository.Update(lot);
        }
    }
}
