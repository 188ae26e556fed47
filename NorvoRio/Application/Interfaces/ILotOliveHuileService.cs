/*
 * Declares the contract for olive oil lots: a filtered listing with a count output, lookup by id,
 * and update.
 */
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Models;
using System.Collections.Generic;

namespace NorvoRio.Application.Interfaces
{
    public interface ILotOliveHuileService
    {
        IEnumerable<LotOliveHuile> GetAll(LotOliveHuileFilter filter, out int count);
        LotOliveHuile GetById(int id);
        LotOliveHuile Update(LotOliveHuile lot);
    }
}
