/*
 * Manages cash boxes and their links to operation types through the injected CashBoxsContext.
 * Reads load each cash box with its CashBoxOperationType links and each link's OperationType, so
 * callers get the permitted operation types in one query. Update replaces the whole link set,
 * AddOperationTypesToCashBox appends links, and DeleteCashBoxOperationType removes a single link.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.CashBoxs.Data.Context;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;

namespace OilMill_CashBox_Backend.CashBoxs.Data.Repository
{
    public class CashBoxRepository: ICashBoxRepository
    {
        private readonly CashBoxsContext _ctx;

        public CashBoxRepository(CashBoxsContext ctx)
        {
            this._ctx = ctx;
        }

        public IEnumerable<CashBox> GetAll()
        {
            return _ctx.CashBoxs
                .Include(cb => cb.CashBoxOperationTypes)
                .ThenInclude(ot => ot.OperationType);
        }

        public CashBox GetById(int id)
        {
            return _ctx.CashBoxs
                .Where(cb => cb.Id == id)
                .Include(cb => cb.CashBoxOperationTypes)
                .ThenInclude(ot => ot.OperationType)
                .FirstOrDefault();
        }

        public IEnumerable<CashBoxOperationType> GetOperationTypes(int id)
        {
            return _ctx.CashBoxOperationTypes
                .Where(cbot => cbot.CashBoxId == id)
                .Include(cbot => cbot.OperationType);
        }

        public CashBox Create(CashBox cashBox)
        {
     
            _ctx.CashBoxs.Add(cashBox);
            _ctx.SaveChanges();

            return cashBox;
        }

        public CashBox Update(CashBox cashBox)
        {
            {
                _ctx.Attach(cashBox);

                // ExecuteDelete removes every stored link row for this cash box in the database at
                // once, without waiting for SaveChanges. It must run before AddRange so that the
                // stored links end up being exactly those in cashBox.CashBoxOperationTypes.
                IQueryable<CashBoxOperationType> cot = _ctx.CashBoxOperationTypes.Where(cot => cot.CashBoxId == cashBox.Id);
                cot.ExecuteDelete();
                _ctx.CashBoxOperationTypes.AddRange(cashBox.CashBoxOperationTypes);

                _ctx.CashBoxs.Update(cashBox);
                _ctx.SaveChanges();
                return cashBox;
            }
        }

        public CashBox AddOperationTypesToCashBox(int id, OperationType[] operationTypesList)
        {
            // GetById returns null for an unknown id, and null is returned.
            var cashBox = GetById(id);
            if (cashBox == null)
                return null;
            // GetById has already loaded the existing links, so the new links are appended to that
            // collection rather than replacing it.
            _ctx.Attach(cashBox);
            foreach (OperationType operationType in operationTypesList)
            {
                // Only OperationTypeId comes from the array, and the cash box key is filled in
                // from the parent collection when saved. Links already present are not checked, so
                // an id that is already linked, or repeated in the array, is added again.
                var cashBoxOperationType = new CashBoxOperationType();
                cashBoxOperationType.OperationTypeId = operationType.Id;
                cashBox.CashBoxOperationTypes.Add(cashBoxOperationType);
            }       

            _ctx.CashBoxs.Update(cashBox);
            _ctx.SaveChanges();

            return cashBox;
        }

        public bool DeleteCashBoxOperationType(int cashBoxId, int operationTypeId)
        {
            // Removes only the first link that matches both keys, and returns false when there is
            // none.
            var cbot = _ctx.CashBoxOperationTypes
                .Where(cot => cot.CashBoxId == cashBoxId && cot.OperationTypeId == operationTypeId)
                .FirstOrDefault();

            if (cbot == null)
            {
                return false;
            }

            _ctx.CashBoxOperationTypes.Remove(cbot);
            _ctx.SaveChanges();

            return true;
        }

        public bool Delete(int id)
        {
            var cashBox = _ctx.CashBoxs.Find(id);
            if (cashBox == null)
            {
                return false;
            }

            _ctx.CashBoxs.Remove(cashBox);
            _ctx.SaveChanges();

            return true;
        }
    }
}
