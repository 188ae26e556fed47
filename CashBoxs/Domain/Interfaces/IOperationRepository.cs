/*
 * Repository contract for operations with a filtered list and out count, a third party lookup,
 * CRUD and two specialised create methods.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces
{
    public interface IOperationRepository
    {
        IEnumerable<Operation> GetAll(OperationFilter filter, out int count);
        Operation GetById(int id);
        IEnumerable<Operation> GetByThirdPartyId(int thirdPartyId);
        Operation Create(Operation operation);
        Operation CreateWithholdingTaxOperation(Operation operation);
        /// <summary>
        /// Accepts an array of operations and returns the created set as a sequence rather than a
        /// single Operation.
        /// </summary>
        IEnumerable<Operation> CreateManyForOlivePurchase(Operation[] operations);
        Operation Update(Operation operation);
        Boolean Delete(int id);
    }
}
