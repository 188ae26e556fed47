/*
 * Defines storage operations for department heads: Create returns the stored entity, and Delete
 * reports success as a bool.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Domain.Interfaces
{
    public interface IDepartmentHeadsRepository
    {
        DepartmentHead Create(DepartmentHead departmentH);
        IEnumerable<DepartmentHead> Get();
        void Update(DepartmentHead departmentH);
        bool Delete(int id);
    }
}
