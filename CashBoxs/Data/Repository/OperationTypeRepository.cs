/*
 * Reads and writes operation types through the shared EF Core context, saving each create, update
 * or delete immediately.
 */
using OilMill_CashBox_Backend.CashBoxs.Data.Context;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System.Collections.Generic;
using System.Linq;

namespace OilMill_CashBox_Backend.CashBoxs.Data.Repository
{
    public class OperationTypeRepository : IOperationTypeRepository
    {
        private readonly CashBoxsContext _ctx;
        public OperationTypeRepository(CashBoxsContext ctx)
        {
            _ctx = ctx;
        }

        public IEnumerable<OperationType> GetAll()
        {
            // Returns a deferred query ordered alphabetically by label.
            return _ctx.OperationTypes.OrderBy(ot => ot.Label);
        }

        public OperationType GetById(int id)
        {
            // Yields null when no type has this id.
            return _ctx.OperationTypes.Where(ot => ot.Id == id).FirstOrDefault();
        }

        public OperationType Create(OperationType operationType)
        {
            _ctx.OperationTypes.Add(operationType);

            _ctx.SaveChanges();

            return operationType;
        }
        
        public OperationType Update(OperationType operationType)
        {
            // Attaching then updating marks all properties modified, so the whole entity is
            // overwritten.
            _ctx.Attach(operationType);
            _ctx.OperationTypes.Update(operationType);
            _ctx.SaveChanges();

            return operationType;
        }

        public bool Delete(int id)
        {
            // Returns false without saving when the id is not found.
            var found = _ctx.OperationTypes.Find(id);
            if (found == null)
                return false;

            _ctx.OperationTypes.Remove(found);
            _ctx.SaveChanges();

            return true;
        }
    }
}
