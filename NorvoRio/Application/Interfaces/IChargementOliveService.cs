/*
 * Declares the application contract for olive load records: a filtered listing that also returns a
 * total count, lookups by supplier or id, marking a ticket as counted with an optional paid
 * amount, and totals of amounts for a date or the preceding week.
 */
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Models;
using System;
using System.Collections.Generic;

namespace NorvoRio.Application.Interfaces
{
    public interface IChargementOliveService
    {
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
