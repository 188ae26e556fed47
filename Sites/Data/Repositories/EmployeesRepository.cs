/*
 * Stores, reads, changes and deletes employee rows through the shared SitesContext. Each write
 * calls SaveChanges right away, so every call is its own unit of work. Reads return a query or a
 * single row, and Delete reports whether a row was found.
 */
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Linq;
using OilMill_CashBox_Backend.Sites.Data.Context;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Data.Repositories
{
    public class EmployeesRepository : IEmployeesRepository
    {
        public readonly SitesContext _ctx;
        public EmployeesRepository(SitesContext ctx)
        {
            _ctx = ctx;
        }

        public Employee Create(Employee employee)
        {
            _ctx.Employees.Add(employee);
            _ctx.SaveChanges();
            return employee;
        }

        public bool Delete(int id)
        {
            // Find looks first at entities the context already tracks before it queries the
            // database. It yields null for an unknown id, which becomes a false result rather than
            // an exception.
            Employee employee = _ctx.Employees.Find(id);
            if (employee == null)
            {
                return false;
            }

            _ctx.Employees.Remove(employee);
            _ctx.SaveChanges();
            return true;
        }

        public IEnumerable<Employee> Get(int siteId)
        {
            return _ctx.Employees.Where(e => e.SiteId == siteId);
        }

        public Employee GetById(int id)
        {
            return _ctx.Employees.Where(e => e.Id == id).FirstOrDefault();
        }

        public void Update(Employee employee)
        {
            _ctx.Attach(employee);
            _ctx.Employees.Update(employee);
            _ctx.SaveChanges();
        }
    }
}
