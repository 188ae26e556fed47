/*
 * Repository contract for cash boxes that also manages their links to operation types, exposed as
 * CashBoxOperationType rows.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces
{
    public interface ICashBoxRepository
    {
        IEnumerable<CashBox> GetAll();
        CashBox GetById(int id);
        IEnumerable<CashBoxOperationType> GetOperationTypes(int id);
        CashBox Create(CashBox cashBox);
        CashBox Update(CashBox cashBox);
        /// <summary>
        /// Takes an array of OperationType objects for one cash box id and returns the CashBox.
        /// </summary>
        CashBox AddOperationTypesToCashBox(int id, OperationType[] operationTypesList);
        /// <summary>
        /// Removes one link, identified by its pair of cash box and operation type ids.
        /// </summary>
        Boolean DeleteCashBoxOperationType(int cashBoxId, int operationTypeId);
        Boolean Delete(int id);
    }
}
