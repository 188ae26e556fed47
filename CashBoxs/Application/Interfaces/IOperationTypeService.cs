/*
 * Contract for basic create, read, update and delete of OperationType records by integer id,
 * implemented by OperationTypeService.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Interfaces
{
    public interface IOperationTypeService
    {

        IEnumerable<OperationType> GetAll();
        OperationType GetById(int id);
        OperationType Create(OperationType operationType);
        OperationType Update(OperationType operationType);
        bool Delete(int id);

    }
}
