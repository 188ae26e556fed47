/*
 * Manages a site's departments through the shared SitesContext and saves each write at once. Get
 * loads each department together with its DepartmentHead, while GetById and GetAll do not ask for
 * that navigation.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.Sites.Data.Context;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;

namespace OilMill_CashBox_Backend.Sites.Data.Repository
{
    public class DepartmentsRepository : IDepartmentsRepository
    {
        public readonly SitesContext _ctx;

        public DepartmentsRepository(SitesContext ctx)
        {
            _ctx = ctx;
        }
        public Department Create(Department department)
        {
            _ctx.Departments.Add(department);
            _ctx.SaveChanges();
            return department;
        }

        public IEnumerable<Department> Get(int siteId)
        {
            // Include makes this query fetch each department's head along with the department, so
            // callers can read d.DepartmentHead from the result.
            return _ctx.Departments.Where(d => d.SiteId == siteId).Include(d=>d.DepartmentHead);
        }
        public Department GetById(int id)
        {
            return _ctx.Departments.Where(d => d.Id == id).FirstOrDefault();
        }
        public void Update(Department department)
        {
            // Attach then Update marks every property of the passed department as modified, so the
            // whole row is overwritten on save.
            _ctx.Attach(department);
            _ctx.Departments.Update(department);
            _ctx.SaveChanges();
        }

        public bool Delete(int id)
        {
            // Find returns null for an unknown id, and Delete turns that into false.
            Department department = _ctx.Departments.Find(id);
            if (department == null)
            {
                return false;
            }
            _ctx.Departments.Remove(department);
            _ctx.SaveChanges();
            return true;
        }

        public IEnumerable<Department> GetAll()
        {
            // Unlike Get, this is not limited to one site and loads no head.
            return _ctx.Departments;
        }
    }
}
