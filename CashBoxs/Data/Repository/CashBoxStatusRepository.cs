/*
 * Stores cash box statuses, and only statuses tied to the current campaign count in listings and
 * numbering. Create numbers the new status per cash box and stamps it with the current campaign.
 * It then writes an opening-balance movement, attaches the caller's movements to the status by id,
 * and sets the cash box's CashBalance to the status's EndingBalance. The helper methods supply the
 * next status number, the next movement number and the site's initial-balance operation type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.CashBoxs.Data.Context;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;

namespace OilMill_CashBox_Backend.CashBoxs.Data.Repository
{
    public class CashBoxStatusRepository : ICashBoxStatusRepository
    {
        private readonly CashBoxsContext _ctx;

        public CashBoxStatusRepository(CashBoxsContext ctx)
        {
            _ctx = ctx;
        }

        public IEnumerable<CashBoxStatus> GetAll()
        {
            return _ctx.CashBoxStatuses.Where(cbs => cbs.CampaignId != null && cbs.Campaign.IsCurrent);
        }

        public CashBoxStatus GetById(int id)
        {
            // Movements is included twice because each ThenInclude branches from the Include
            // before it, which loads both Operation and OperationType on every movement.
            return _ctx.CashBoxStatuses
                .Where(cbs => cbs.Id == id)
                .Include(cbs => cbs.Movements)
                .ThenInclude(m => m.Operation)
                .Include(cbs => cbs.Movements)
                .ThenInclude(m => m.OperationType)
                .FirstOrDefault();
        }

        public IEnumerable<CashBoxStatus> GetCashBoxStatusesByCashBoxId(int id)
        {
            return _ctx.CashBoxStatuses
                .Where(cbs => cbs.CashBoxId == id && cbs.CampaignId != null && cbs.Campaign.IsCurrent)
                .Include(cbs => cbs.Movements)
                .Include(cbs => cbs.CashBox);
        }
        public CashBoxStatus Create(CashBoxStatus cashBoxStatus)
        {
            cashBoxStatus.Number = getCashBoxStatusNewNumber(cashBoxStatus.CashBoxId);
            Campaign currentCampaign = (from c 
                                       in _ctx.Campaigns
                                       where c.IsCurrent
                                       select c).FirstOrDefault();

            // With no current campaign the status gets a null CampaignId, which keeps it out of
            // GetAll, GetCashBoxStatusesByCashBoxId and the numbering queries.
            cashBoxStatus.CampaignId = currentCampaign?.Id;


            /** create in same time du initial balance movement **/
            var movementsIds = cashBoxStatus.Movements.Select(m => m.Id);
            // Select keeps a reference to the original collection, so the ids are still available
            // after the property is cleared. Clearing it keeps Add from inserting the incoming
            // movement objects with the status. Movements must not be null on entry.
            cashBoxStatus.Movements = null;
            Movement m = new Movement();
            // The closing balance becomes an opening movement: an EndingBalance of 1500 gives
            // Amount, IncomingAmount and EndingBalance of 1500, with StartingBalance and
            // OutcomingAmount of 0, dated at EndDate.
            m.Amount = cashBoxStatus.EndingBalance;
            m.Date = cashBoxStatus.EndDate;
            m.Label = "Solde initial du " + m.Date.ToShortDateString();
            m.Number = getMovementNewNumber(cashBoxStatus.CashBoxId);
            m.StartingBalance = 0;
            m.EndingBalance = cashBoxStatus.EndingBalance;
            m.IncomingAmount = cashBoxStatus.EndingBalance;
            m.OutcomingAmount = 0;
            // The site needs an operation type flagged IsInitialBalance; otherwise the lookup
            // yields null and reading Id throws.
            m.OperationTypeId = getInitialBalanceOperationType(cashBoxStatus.SiteId).Id;
            m.CashBoxId = cashBoxStatus.CashBoxId;
            m.SiteId = cashBoxStatus.SiteId;
            m.CreationDate = cashBoxStatus.CreationDate;
            m.CreationUserId = cashBoxStatus.CreationUserId;
            m.CreationUserName = cashBoxStatus.CreationUserName;
            m.LastUpdateDate = cashBoxStatus.CreationDate;
            m.LastUpdateUserId = cashBoxStatus.CreationUserId;
            m.LastUpdateUserName = cashBoxStatus.CreationUserName;
            m.CampaignId = currentCampaign?.Id;

            _ctx.Movements.Add(m);
            _ctx.CashBoxStatuses.Add(cashBoxStatus);

            // This first save assigns cashBoxStatus.Id, which the loop below needs before it can
            // point the selected movements at the status.
            _ctx.SaveChanges();

            foreach (var movement in _ctx.Movements.Where(m => movementsIds.Contains(m.Id)))
            {
                movement.CashBoxStatusId = cashBoxStatus.Id;
            }

            // The cash box balance follows the closing balance, and the second save writes it
            // together with the movement links.
            _ctx.CashBoxs.Find(cashBoxStatus.CashBoxId).CashBalance = cashBoxStatus.EndingBalance;

            _ctx.SaveChanges();

            return cashBoxStatus;
        }

        public CashBoxStatus Update(CashBoxStatus cashBoxStatus)
        {
            _ctx.Attach(cashBoxStatus);

            _ctx.CashBoxStatuses.Update(cashBoxStatus);
            _ctx.SaveChanges();
            return cashBoxStatus;
        }

        public bool Delete(int id)
        {
            var cashBoxStatus = _ctx.CashBoxStatuses.Find(id);

            if (cashBoxStatus == null)
            {
                return false;
            }

            _ctx.CashBoxStatuses.Remove(cashBoxStatus);
            _ctx.SaveChanges();

            return true;
        }


        public int getCashBoxStatusNewNumber(int cashBoxId)
        {
            int number = 1;
            try
            {
                // Max over an empty sequence throws, so a cash box with no status in the current
                // campaign starts at 1, while existing numbers 1, 2 and 3 give 4. Any other
                // exception also leaves the number at 1.
                number = _ctx.CashBoxStatuses.AsNoTracking()
                    .Where(cbs => cbs.CashBoxId == cashBoxId && cbs.CampaignId != null && cbs.Campaign.IsCurrent)
                    .Select(cbs => cbs.Number).Max() + 1;
            }
            catch (Exception)
            {
                // ignored
            }

            return number;
        }

        public int getMovementNewNumber(int cashBoxId)
        {
            int newMovementNumber = 1;
            try
            {
                // Numbered the same way as statuses, but over all of the cash box's movements in
                // the current campaign, so the opening movement in Create continues that sequence.
                newMovementNumber = _ctx.Movements.AsNoTracking().Where(mv => mv.CashBoxId == cashBoxId && mv.CampaignId != null && mv.Campaign.IsCurrent)
                                                        .Select(m => m.Number).Max() + 1;
            }
            catch (Exception) { }

            return newMovementNumber;
        }

        public OperationType getInitialBalanceOperationType(int siteId)
        {
            return _ctx.OperationTypes.Where(ot => ot.IsInitialBalance && ot.SiteId == siteId).FirstOrDefault();
        }
    }
}
