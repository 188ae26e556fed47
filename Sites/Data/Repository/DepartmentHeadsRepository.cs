/*
 * Creates, lists, updates and deletes department heads through the shared SitesContext, committing
 * each write with its own SaveChanges call.
 */
using System.Collections.Generic;
using OilMill_CashBox_Backend.Sites.Data.Context;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;

namespace OilMill_CashBox_Backend.Sites.Data.Repository
{
    public class DepartmentHeadsRepository : IDepartmentHeadsRepository
    {
        public readonly SitesContext _ctx;

        public DepartmentHeadsRepository(SitesContext ctx)
        {
            _ctx = ctx;
        }
        public DepartmentHead Create(DepartmentHead departmentH)
        {
            _ctx.DepartmentHead.Add(departmentH);
            _ctx.SaveChanges();
            return departmentH;
        }

        public IEnumerable<DepartmentHead> Get()
        {
            // Returns the whole set with no site filter. The query runs each time the caller
            // enumerates it, not here.
            return _ctx.DepartmentHead;
        }
        public void Update(DepartmentHead departmentH)
        {
            // Attach starts tracking the passed object, and Update marks all its properties
            // modified. SaveChanges then writes every column from the passed values.
            _ctx.Attach(departmentH);
            _ctx.DepartmentHead.Update(departmentH);
            _ctx.SaveChanges();
        }

        public bool Delete(int id)
        {
            // Find returns null for an unknown id, and Delete turns that into false.
            DepartmentHead departmentH = _ctx.DepartmentHead.Find(id);
            if (departmentH == null)
            {
                return false;
            }
            _ctx.DepartmentHead.Remove(departmentH);
            _ctx.SaveChanges();
            return true;
        }
    }
}
