/*
 * Declares filtered listing with an out count, lookup by id, and an update of LotOliveHuile
 * records that returns the entity.
 */
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Models;
using System.Collections.Generic;

namespace NorvoRio.Domain.Interfaces
{
    public interface ILotOliveHuileRepository
    {
        IEnumerable<LotOliveHuile> GetAll(LotOliveHuileFilter filter, out int count);
        LotOliveHuile GetById(int id);
        LotOliveHuile Update(LotOliveHuile lot);
    }
}
