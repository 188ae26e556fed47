/*
 * Provides create, read, update and delete access to analytical assignments through the injected
 * CashBoxsContext, and each write is saved at once by its own SaveChanges call.
 */
using System.Collections.Generic;
using System.Linq;
using OilMill_CashBox_Backend.CashBoxs.Data.Context;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;

namespace OilMill_CashBox_Backend.CashBoxs.Data.Repository
{
    public class AnalyticalAssignmentRepository : IAnalyticalAssignmentRepository
    {
        private readonly CashBoxsContext _ctx;

        public AnalyticalAssignmentRepository(CashBoxsContext ctx)
        {
            _ctx = ctx;
        }

        /// <summary>
        /// Returns the set itself, so nothing is loaded until the caller enumerates it, and each
        /// enumeration queries the database again.
        /// </summary>
        public IEnumerable<AnalyticalAssignment> GetAll()
        {
            return _ctx.AnalyticalAssignments;
        }

        public AnalyticalAssignment GetById(int id)
        {
            return _ctx.AnalyticalAssignments
                .Where(aa => aa.Id == id)
                .FirstOrDefault();
        }

        public AnalyticalAssignment Create(AnalyticalAssignment analyticalAssignment)
        {
            _ctx.AnalyticalAssignments.Add(analyticalAssignment);
            _ctx.SaveChanges();
            return analyticalAssignment;
        }

        public AnalyticalAssignment Update(AnalyticalAssignment analyticalAssignment)
        {
            // Update marks every property as modified, so the whole row is overwritten with the
            // values passed in, not only the ones that changed.
            _ctx.Attach(analyticalAssignment);
            _ctx.AnalyticalAssignments.Update(analyticalAssignment);
            _ctx.SaveChanges();

            return analyticalAssignment;
        }

        public bool Delete(int id)
        {
            // Find looks among tracked entities before it queries the database; an unknown id
            // returns false and nothing is saved.
            var analyticalAssignment = _ctx.AnalyticalAssignments.Find(id);
            if (analyticalAssignment == null)
            {
                return false;
            }

            _ctx.AnalyticalAssignments.Remove(analyticalAssignment);
            _ctx.SaveChanges();

            return true;
        }
    }
}
