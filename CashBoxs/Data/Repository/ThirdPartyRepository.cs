/*
 * Reads and writes ThirdParty records through an Entity Framework context that is handed in and
 * kept for the repository's lifetime. The query methods return deferred queries, so they run only
 * when enumerated and need the context still alive then. Create, Update and Delete each save their
 * change immediately.
 */
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.CashBoxs.Data.Context;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System.Collections.Generic;
using System.Linq;

namespace OilMill_CashBox_Backend.CashBoxs.Data.Repository
{
    public class ThirdPartyRepository : IThirdPartyRepository
    {
        private readonly CashBoxsContext _ctx;
        public ThirdPartyRepository(CashBoxsContext ctx)
        {
            _ctx = ctx;
        }

        public IEnumerable<ThirdParty> GetAll()
        {
            // Ordered by name; the query runs only when the caller enumerates it.
            return _ctx.ThirdPartys.OrderBy(tp => tp.Name);
        }

        public ThirdParty GetById(int id)
        {
            return _ctx.ThirdPartys.Where(thp => thp.Id == id).Include(tp => tp.Operations).FirstOrDefault();
        }

        public ThirdParty GetByAMId(int AMId)
        {
            // Null when no record has this AM id; AsNoTracking leaves the result
            // untracked, so changes to it are not saved without attaching it.
            return _ctx.ThirdPartys.AsNoTracking().FirstOrDefault(tp => tp.IdFromAM == AMId);
        }

        public IEnumerable<ThirdParty> GetByType(ThirdPartyType type)
        {
            return _ctx.ThirdPartys.Where(thp => thp.Type == type);
        }

        public IEnumerable<Operation> GetThirdPartiesWithBalanceMovements(int? thirdPartyId)
        {
            // Keeps olive suppliers with at least one operation whose balance is nonzero, limited
            // to one third party when an id is given (null means all). It then flattens their
            // operations to those in the current campaign that either update the balance or are
            // paid by check.
            return _ctx.ThirdPartys.Where(tp => tp.Operations.Any(o => o.ThirPartyBalance != 0) && tp.IsOliveSupplier && (!thirdPartyId.HasValue || tp.Id == thirdPartyId)).SelectMany(o => o.Operations).Where(o => o.CampaignId.HasValue && o.Campaign.IsCurrent && (o.OperationType.WithBalanceUpdate || o.PaymentMode == PaymentMode.Check)).Include(o => o.ThirdParty).Include(o => o.OperationType);
        }

        /// <summary>
        /// True when another record already holds the value, so a record being edited (id given) is
        /// not counted against itself. Stored values are trimmed but the incoming value is not, and
        /// an unknown attribute name gives false.
        /// </summary>
        public bool VerifyExistingAttribute(string attribute, string value, int? id)
        {
            if (attribute == "cin")
            {
                if (id.HasValue) return _ctx.ThirdPartys.Where(c => c.CinNumber.Trim() == value && c.Id != id).Any();
                else return _ctx.ThirdPartys.Where(c => c.CinNumber.Trim() == value).Any();
            }
            if (attribute == "phone")
            {
                if (id.HasValue) return _ctx.ThirdPartys.Where(c => c.PhoneNumber.Trim() == value && c.Id != id).Any();
                else return _ctx.ThirdPartys.Where(c => c.PhoneNumber.Trim() == value).Any();
            }
            if (attribute == "creditCard")
            {
                if (id.HasValue) return _ctx.ThirdPartys.Where(c => c.BankDetails.Trim() == value && c.Id != id).Any();
                else return _ctx.ThirdPartys.Where(c => c.BankDetails.Trim() == value).Any();
            }
            return false;
        }

        public ThirdParty Create(ThirdParty thirdParty)
        {
            _ctx.ThirdPartys.Add(thirdParty);
            _ctx.SaveChanges();
            return thirdParty;
        }

        public ThirdParty Update(ThirdParty thirdParty)
        {
            _ctx.Attach(thirdParty);
            // Update marks every property modified, so the whole row is overwritten from this
            // instance.
            _ctx.ThirdPartys.Update(thirdParty);
            _ctx.SaveChanges();
            return thirdParty;
        }

        public bool Delete(int id)
        {
            var item = _ctx.ThirdPartys.Find(id);
            // Returns false rather than throwing when the id is not found.
            if (item == null) return false;
            _ctx.ThirdPartys.Remove(item);
            _ctx.SaveChanges();
            return true;
        }
    }
}
