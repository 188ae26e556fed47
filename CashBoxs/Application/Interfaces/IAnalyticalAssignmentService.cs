/*
 * Contract for reading, creating, updating and deleting AnalyticalAssignment records by integer
 * id; AnalyticalAssignmentService implements it by passing each call to its repository.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Interfaces
{
    public interface IAnalyticalAssignmentService
    {
        IEnumerable<AnalyticalAssignment> GetAll();
        AnalyticalAssignment GetById(int id);
        AnalyticalAssignment Create(AnalyticalAssignment analyticalAssignment);
        AnalyticalAssignment Update(AnalyticalAssignment analyticalAssignment);
        bool Delete(int id);
    }
}
