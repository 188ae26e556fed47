/*
 * Defines storage operations for departments, with site-scoped and unscoped reads.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Domain.Interfaces
{
    public interface IDepartmentsRepository
    {
        Department Create(Department department);
        /// <summary>
        /// Returns only the departments of the given site, unlike GetAll, which has no filter.
        /// </summary>
        IEnumerable<Department> Get(int siteId);
        Department GetById(int id);
        void Update(Department department);
        bool Delete(int id);
        IEnumerable<Department> GetAll();
    }
}
