/*
 * Reads and updates olive loading tickets through the shared NorvoRioContext. GetAll filters in
 * the database, then sorts by a named property via reflection and pages in memory. The supplier
 * queries return uncounted, non-cancelled tickets, split by whether the entry type is service
 * extraction. SetTicketStatusCounted records a payment and sets the counted flag. The daily and
 * weekly totals sum final unit price times net weight over non-cancelled tickets with a positive
 * final price.
 */
using NorvoRio.Data.Context;
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorvoRio.Data.Repositories
{
    public class ChargementOliveRepository : IChargementOliveRepository
    {
        private readonly NorvoRioContext _ctx;
        public ChargementOliveRepository(NorvoRioContext ctx)
        {
            _ctx = ctx;
        }
        public IEnumerable<Domain.Models.ChargementOlive> GetAll(ChargementOliveFilter filter, out int count)
        {
            // A filter criterion is skipped when its value is null. The date criterion compares
            // the entry date with the filter date cut to midnight. A ticket whose counted flag is
            // null never matches a true or false IsCounted filter. AsEnumerable makes the sorting
            // and paging below run in memory.
            var queryResult = _ctx.ChargementOlives.Where(mv => (!filter.SupplierId.HasValue || mv.id_fournisseur_olive == filter.SupplierId.Value)
                && (!filter.Date.HasValue || mv.DateEntree == filter.Date.Value.Date)
                && (!filter.IsCounted.HasValue || filter.IsCounted == mv.tag_comptabilise)
             ).AsEnumerable();

            // Counted before paging, so count is the total number of matches across all pages.
            count = queryResult.Count();
            // Only the exact string "asc" sorts ascending; any other value, including null, sorts
            // descending.
            if (filter.SortDirection == "asc")
            {
                queryResult = queryResult.OrderBy(x => GetPropertyValue(x, filter.SortColumn));
            }
            else
            {
                queryResult = queryResult.OrderByDescending(x => GetPropertyValue(x, filter.SortColumn));
            }
            // Page is 1-based: page 3 with page size 20 skips 40 rows and takes the next 20.
            queryResult = queryResult.Skip((filter.Page - 1) * filter.PageSize).Take(filter.PageSize);
            return queryResult;
        }

        public IEnumerable<Domain.Models.ChargementOlive> GetBySupplierId(int supplierId)
        {
            // Selects tickets awaiting accounting: the counted flag is explicitly false, the
            // ticket is not cancelled, the entry type is not service extraction, and the final
            // unit price is positive.
            return _ctx.ChargementOlives.Where(co => co.id_fournisseur_olive == supplierId
            && co.tag_comptabilise.HasValue && !co.tag_comptabilise.Value && co.StatuOlive != "Annulé"
            && co.TypeEntreeLotOlive.ToLower() != "service extraction" && co.PrixUnitaireFinal.HasValue && co.PrixUnitaireFinal.Value > 0);
        }

        public IEnumerable<Domain.Models.ChargementOlive> GetServiceTicketsBySupplierId(int supplierId)
        {
            // Counterpart of GetBySupplierId for service extraction tickets, which need a positive
            // entry unit price instead of a positive final one.
            return _ctx.ChargementOlives.Where(co => co.id_fournisseur_olive == supplierId
            && co.tag_comptabilise.HasValue && !co.tag_comptabilise.Value && co.StatuOlive != "Annulé"
            && co.TypeEntreeLotOlive.ToLower() == "service extraction" && co.PrixUnitaireEntree.HasValue && co.PrixUnitaireEntree.Value > 0);
        }

        public Domain.Models.ChargementOlive GetById(int id)
        {
            return _ctx.ChargementOlives.Where(ot => ot.IdChargementOlive == id).FirstOrDefault();
        }

        public Domain.Models.ChargementOlive SetTicketStatusCounted(int id, double? montantPaye)
        {
            // Find returns null for an unknown id, and null is returned.
            var ticketToUpdate = _ctx.ChargementOlives.Find(id);
            if (ticketToUpdate == null)
                return null;
            ticketToUpdate.montant_paye = montantPaye; 
            // Service tickets are always marked counted; other tickets only when the paid amount
            // equals price times net weight divided by 1000, e.g. 2.5 × 4000 / 1000 = 10. Both are
            // compared as decimals, so a double rounding difference such as 3.3000000000000003 is
            // dropped.
            ticketToUpdate.tag_comptabilise = ticketToUpdate.TypeEntreeLotOlive.ToLower() == "service extraction" ? true
                : (decimal?)((ticketToUpdate.PrixUnitaireFinal * ticketToUpdate.PoidsNet) / 1000) == (decimal?)ticketToUpdate.montant_paye;
            _ctx.SaveChanges();
            return ticketToUpdate;
        }

        public double getTotalAmountOfDate(DateTime date)
        {
            return _ctx.ChargementOlives.Where(co => co.DateEntree.Value.Date == date.Date 
            && co.StatuOlive != "Annulé" && co.PrixUnitaireFinal.HasValue && co.PrixUnitaireFinal.Value > 0)
                .Sum(c => c.PrixUnitaireFinal.Value * c.PoidsNet.Value);
        }

        public double getTotalCountedAmountOfDate(DateTime date)
        {
            // Same total, limited to tickets whose counted flag is true;
            // getTotalUncountedAmountOfDate takes those flagged false.
            return _ctx.ChargementOlives.Where(co => co.DateEntree.Value.Date == date.Date
            && co.StatuOlive != "Annulé" && co.PrixUnitaireFinal.HasValue && co.PrixUnitaireFinal.Value > 0 
            && co.tag_comptabilise.Value )
                .Sum(c => c.PrixUnitaireFinal.Value * c.PoidsNet.Value);
        }

        public double getTotalUncountedAmountOfDate(DateTime date)
        {
            return _ctx.ChargementOlives.Where(co => co.DateEntree.Value.Date == date.Date
            && co.StatuOlive != "Annulé" && co.PrixUnitaireFinal.HasValue && co.PrixUnitaireFinal.Value > 0 
            && !co.tag_comptabilise.Value)
                .Sum(c => c.PrixUnitaireFinal.Value * c.PoidsNet.Value);
        }

        public double getTotalAmountOfLastWeek(DateTime endDate)
        {
            // The window covers the seven days before endDate's day and leaves that day out, so an
            // end date of day D covers D−7 to D−1. Dividing the sum by 7 gives a daily average.
            var startDate = endDate.AddDays(-7);
            
            return _ctx.ChargementOlives.Where(co => co.DateEntree.Value.Date < endDate.Date && co.DateEntree.Value.Date >= startDate.Date
            && co.StatuOlive !="Annulé" && co.PrixUnitaireFinal.HasValue && co.PrixUnitaireFinal.Value > 0)
                .Sum(c => (c.PrixUnitaireFinal.Value * c.PoidsNet.Value))/7;
        }
        /// <summary>
        /// Reads a public property by its case-sensitive name, so SortColumn must name a property
        /// of the entity. Values are compared as objects by the default comparer, so they must be
        /// comparable with each other.
        /// </summary>
        private static object GetPropertyValue(object obj, string property)
        {
            return obj.GetType().GetProperty(property).GetValue(obj, null);
        }
    }
}
