/*
 * Application service for Operation records that forwards each call, unchanged, to
 * IOperationRepository and returns its result. Beyond plain create, read, update and delete, it
 * exposes the repository's filtered listing with a total count, a lookup by third party and two
 * dedicated creation paths. Any rules for those paths come from the repository, because this class
 * adds none.
 */
using System.Collections.Generic;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Services
{
    public class OperationService : IOperationService
    {
        private readonly IOperationRepository _operationRepository;
        public OperationService(IOperationRepository operationRepository)
        {
            _operationRepository = operationRepository;
        }

        /// <summary>
        /// The count is set by the repository call before the enumerable is returned to the caller.
        /// </summary>
        public IEnumerable<Operation> GetAll(OperationFilter filter, out int count)
        {
            return _operationRepository.GetAll(filter, out count);
        }

        public Operation GetById(int id)
        {
            return _operationRepository.GetById(id);
        }
        public IEnumerable<Operation> GetByThirdPartyId(int thirdPartyId)
        {
            return _operationRepository.GetByThirdPartyId(thirdPartyId);
        }
       
        public Operation Create(Operation operation)
        {
            return _operationRepository.Create(operation);
        }

        /// <summary>
        /// Calls the repository's dedicated withholding-tax method rather than its plain Create.
        /// </summary>
        public Operation CreateWithholdingTaxOperation(Operation operation)
        {
            return _operationRepository.CreateWithholdingTaxOperation(operation);
        }

        /// <summary>
        /// The whole array goes to the repository in one call, with no null or empty check here,
        /// and the created operations come back as a collection.
        /// </summary>
        public IEnumerable<Operation> CreateManyForOlivePurchase(Operation[] operations)
        {
           
            return _operationRepository.CreateManyForOlivePurchase(operations);
           

        }

        public Operation Update(Operation operation)
        {
            return _operationRepository.Update(operation);
        }

        public bool Delete(int id)
        {
            return _operationRepository.Delete(id);
        }
    }
}
