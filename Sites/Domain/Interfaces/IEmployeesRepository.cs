/*
 * Defines storage operations for employees: listing is scoped to a site, Create returns the
 * entity, and Delete returns a bool.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Domain.Interfaces
{
    public interface IEmployeesRepository
    {
        IEnumerable<Employee> Get(int siteId);
        Employee Create(Employee employee);
        Employee GetById(int id);
        void Update(Employee employee);
        bool Delete(int id);
    }
}
