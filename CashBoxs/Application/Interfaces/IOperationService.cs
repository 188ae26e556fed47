/*
 * Contract for Operation records: a filtered listing with a count returned through an out
 * parameter, lookup by third party, create, read, update and delete, and two specialised creation
 * paths.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Interfaces
{
    public interface IOperationService
    {
        IEnumerable<Operation> GetAll(OperationFilter filter, out int count);
        Operation GetById(int id);
        IEnumerable<Operation> GetByThirdPartyId(int thirdPartyId);
        Operation Create(Operation operation);
        /// <summary>
        /// Separate creation entry points for a withholding-tax operation and for a batch of
        /// olive-purchase operations, which returns the created collection.
        /// </summary>
        Operation CreateWithholdingTaxOperation(Operation operation);
        IEnumerable<Operation> CreateManyForOlivePurchase(Operation[] operations);
        Operation Update(Operation operation);
        bool Delete(int id);
    }
}
