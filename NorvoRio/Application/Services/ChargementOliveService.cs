/*
 * Implements the olive load service by forwarding every call unchanged to the injected repository,
 * so results, counts and any exceptions come straight from that repository. The class holds no
 * state besides that repository reference, which the constructor sets once.
 */
using NorvoRio.Application.Interfaces;
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Interfaces;
using NorvoRio.Domain.Models;
using System;
using System.Collections.Generic;

namespace NorvoRio.Application.Services
{
    public class ChargementOliveService : IChargementOliveService
    {
        private readonly IChargementOliveRepository _chargement_OliveRepository;
        public ChargementOliveService(IChargementOliveRepository chargementOliveRepository)
        {
            _chargement_OliveRepository = chargementOliveRepository;
        }

        /// <summary>
        /// The count is assigned by the repository, not computed here from the returned sequence.
        /// </summary>
        public IEnumerable<ChargementOlive> GetAll(ChargementOliveFilter filter, out int count)
        {
            return _chargement_OliveRepository.GetAll(filter, out count);
        }
        public IEnumerable<ChargementOlive> GetBySupplierId(int supplierId)
        {
            return _chargement_OliveRepository.GetBySupplierId(supplierId);
        }
        public IEnumerable<ChargementOlive> GetServiceTicketsBySupplierId(int supplierId)
        {
            return _chargement_OliveRepository.GetServiceTicketsBySupplierId(supplierId);
        }

        public ChargementOlive GetById(int id)
        {
            return _chargement_OliveRepository.GetById(id);
        }

        /// <summary>
        /// The nullable paid amount is passed through as is, with no check on the id or the amount.
        /// </summary>
        public ChargementOlive SetTicketStatusCounted(int id, double? montantPaye)
        {
            return _chargement_OliveRepository.SetTicketStatusCounted(id, montantPaye);
        }

        /// <summary>
        /// Each daily total is its own repository call, and nothing here combines or caches them.
        /// </summary>
        public double getTotalAmountOfDate(DateTime date)
        {
            return _chargement_OliveRepository.getTotalAmountOfDate(date);
        }
        public double getTotalCountedAmountOfDate(DateTime date)
        {
            return _chargement_OliveRepository.getTotalCountedAmountOfDate(date);
        }
        public double getTotalUncountedAmountOfDate(DateTime date)
        {
            return _chargement_OliveRepository.getTotalUncountedAmountOfDate(date);
        }
        /// <summary>
        /// The parameter is named date here and endDate in the interface, but arguments are bound
        /// by position, so the value passes through unchanged.
        /// </summary>
        public double getTotalAmountOfLastWeek(DateTime date)
        {
            return _chargement_OliveRepository.getTotalAmountOfLastWeek(date);
        }
    }
}
