/*
 * Declares the operations on ChargementOlive records. These cover filtered listing, lookups by
 * supplier or by id, marking one record counted with an optional amount, and date-based totals
 * returned as non-nullable double.
 */
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Models;
using System;
using System.Collections.Generic;

namespace NorvoRio.Domain.Interfaces
{
    public interface IChargementOliveRepository
    {
        /// <summary>
        /// Returns the matching items and, through the out parameter, a separate count from the
        /// same call.
        /// </summary>
        IEnumerable<ChargementOlive> GetAll(ChargementOliveFilter filter, out int count);
        IEnumerable<ChargementOlive> GetBySupplierId(int supplierId);
        IEnumerable<ChargementOlive> GetServiceTicketsBySupplierId(int supplierId);
        ChargementOlive GetById(int id);
        ChargementOlive SetTicketStatusCounted(int id, double? montantPaye);
        double getTotalAmountOfDate(DateTime date);
        double getTotalCountedAmountOfDate(DateTime date);
        double getTotalUncountedAmountOfDate(DateTime date);
        double getTotalAmountOfLastWeek(DateTime endDate);
    }
}
