/*
 * Repository contract for operation types: list all, fetch by id, create, update, and delete
 * returning a Boolean.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces
{
    public interface IOperationTypeRepository
    {
        IEnumerable<OperationType> GetAll();
        OperationType GetById(int id);
        OperationType Create(OperationType operationType);
        OperationType Update(OperationType operationType);
        Boolean Delete(int id);
    }
}
