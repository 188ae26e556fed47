/*
 * Contract for managing departments: Get lists one site's departments by site id, GetAll lists
 * them without a filter, and GetById fetches one.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Interfaces
{
    public interface IDepartmentsService
    {
        Department Create(Department department);
        IEnumerable<Department> Get(int siteId);
        Department GetById(int id);
        void Update(Department department);
        bool Delete(int id);
        IEnumerable<Department> GetAll();
    }
}
