/*
 * Thin application service for cash boxes: each method forwards its arguments unchanged to
 * ICashBoxRepository and returns the repository's result. Validation, persistence and null
 * handling are not done in this class.
 */
using System.Collections.Generic;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Services
{
    public class CashBoxService : ICashBoxService
    {
        /// <summary>
        /// Injected through the constructor; the class holds no other state, so one instance can
        /// serve any number of calls.
        /// </summary>
        private readonly ICashBoxRepository _cashBoxRepository;

        public CashBoxService(ICashBoxRepository cashBoxRepository)
        {
            _cashBoxRepository = cashBoxRepository;
        }

        public IEnumerable<CashBox> GetAll()
        {
            return _cashBoxRepository.GetAll();
        }

        public CashBox GetById(int id)
        {
            return _cashBoxRepository.GetById(id);
        }

        public IEnumerable<CashBoxOperationType> GetOperationTypes(int id)
        {
            return _cashBoxRepository.GetOperationTypes(id);
        }

        public CashBox Create(CashBox cashBox)
        {
            return _cashBoxRepository.Create(cashBox);
        }

        public CashBox Update(CashBox cashBox)
        {
            return _cashBoxRepository.Update(cashBox);
        }

        /// <summary>
        /// The operation-type array is passed through as given, with no null, empty or duplicate
        /// check here; the returned CashBox is whatever the repository produces.
        /// </summary>
        public CashBox AddOperationTypesToCashBox(int id, OperationType[] operationTypesList)
        {
            return _cashBoxRepository.AddOperationTypesToCashBox(id, operationTypesList);       
        }

        /// <summary>
        /// Takes both a cash box id and an operation type id, unlike Delete, which takes only the
        /// cash box id; the bool comes straight from the repository.
        /// </summary>
        public bool DeleteCashBoxOperationType(int cashBoxId, int operationTypeId)
        {
            return _cashBoxRepository.DeleteCashBoxOperationType(cashBoxId, operationTypeId);
        }

        public bool Delete(int id)
        {
            return _cashBoxRepository.Delete(id);
        }
    }
}
