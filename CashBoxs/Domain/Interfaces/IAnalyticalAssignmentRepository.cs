/*
 * Repository contract for analytical assignments with list, lookup by id, create, update and
 * delete, where delete reports its outcome as a Boolean.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces
{
    public interface IAnalyticalAssignmentRepository
    {
        IEnumerable<AnalyticalAssignment> GetAll();
        AnalyticalAssignment GetById(int id);
        AnalyticalAssignment Create(AnalyticalAssignment analyticalAssignment);
        AnalyticalAssignment Update(AnalyticalAssignment analyticalAssignment);
        Boolean Delete(int id);
    }
}
