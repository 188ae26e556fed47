/*
 * Application service for OperationType records in which each create, read, update and delete
 * method passes its argument straight to IOperationTypeRepository and returns the result
 * unchanged. It adds no validation, caching or other state.
 */
using System.Collections.Generic;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Services
{
    public class OperationTypeService : IOperationTypeService
    {
        /// <summary>
        /// Injected once through the constructor; because it is readonly, every call on this
        /// instance uses the same repository.
        /// </summary>
        private readonly IOperationTypeRepository _operationTypeRepository;

        public OperationTypeService(IOperationTypeRepository operationTypeRepository)
        {
            _operationTypeRepository = operationTypeRepository;
        }

       
        public IEnumerable<OperationType> GetAll()
        {
            return _operationTypeRepository.GetAll();
        }

        public OperationType GetById(int id)
        {
            return _operationTypeRepository.GetById(id);
        }

        public OperationType Create(OperationType operationType)
        {
            return _operationTypeRepository.Create(operationType);
        }

        public OperationType Update(OperationType operationType)
        {
            return _operationTypeRepository.Update(operationType);
        }

        /// <summary>
        /// The bool result comes directly from the repository; nothing here checks whether the id
        /// exists or is still referenced.
        /// </summary>
        public bool Delete(int id)
        {
            return _operationTypeRepository.Delete(id);
        }
    }
}
