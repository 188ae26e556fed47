using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Interfaces
{
    public interface ICashBoxService
    {
        IEnumerable<CashBox> GetAll();
        CashBox GetById(int id);
        IEnumerable<CashBoxOperationType> GetOperationTypes(int id);
        CashBox Create(CashBox cashBox);
        CashBox Update(CashBox cashBox);
        /// <summary>
        /// Links a whole array of operation types to one cash box in a single call.
        /// </summary>
        CashBox AddOperationTypesToCashBox(int id, OperationType[] operationTypesList);
        bool DeleteCashBoxOperationType(int cashBoxId, int operationTypeId);
        bool Delete(int id);
        
    }
}
