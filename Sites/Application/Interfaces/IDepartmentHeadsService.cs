/*
 * Contract for creating, listing, updating and deleting department heads; its Get takes no site
 * filter, unlike the other Get methods here.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Interfaces
{
    public interface IDepartmentHeadsService
    {
        DepartmentHead Create(DepartmentHead departmentH);
        IEnumerable<DepartmentHead> Get();
        void Update(DepartmentHead departmentH);
        bool Delete(int id);
    }
}
