/*
 * Contract for managing employees, with listing scoped to one site id and lookup, update and
 * delete by employee id.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Interfaces
{
    public interface IEmployeesService
    {
        IEnumerable<Employee> Get(int siteId);
        Employee Create(Employee employee);
        Employee GetById(int id);
        void Update(Employee employee);
        bool Delete(int id);
    }
}
