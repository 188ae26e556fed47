/*
 * Application service for cash box movements. Each method forwards to the same-named
 * IMovementRepository method with identical arguments and returns its result, so filtering, date
 * handling and persistence rules are decided by the repository. The class keeps only the injected
 * repository and performs no validation of its own.
 */
using System;
using System.Collections.Generic;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Services
{
    public class MovementService : IMovementService
    {
        private readonly IMovementRepository _movementRepository;
        public MovementService(IMovementRepository movementRepository)
        {
            _movementRepository = movementRepository;
        }

        /// <summary>
        /// The out parameter is assigned by the repository call, so count holds whatever total the
        /// repository reports for this filter.
        /// </summary>
        public IEnumerable<Movement> GetAll (MovementFilter filter, out int count)
        {
           return _movementRepository.GetAll(filter, out count);
        }

        public IEnumerable<Movement> GetByCashBoxId(int id)
        {
            return _movementRepository.GetByCashBoxId(id);
        }
        public IEnumerable<Movement> GetByOperationTypeId(int operationTypeId)
        {
            return _movementRepository.GetByOperationTypeId(operationTypeId);
        }

        /// <summary>
        /// The id is a cash box id; which movements count as unclosed is decided by the repository,
        /// not here.
        /// </summary>
        public IEnumerable<Movement> GetUnclosedMovementsByCashBoxId (int id){
            return _movementRepository.GetUnclosedMovementsByCashBoxId(id);
        }

        /// <summary>
        /// The date and timezoneOffset are passed on untouched; no date arithmetic or offset
        /// handling happens in this class.
        /// </summary>
        public IEnumerable<Movement> GetByDateMovementsByCashBoxId (int id, DateTime date, int timezoneOffset){
            return _movementRepository.GetByDateMovementsByCashBoxId(id, date, timezoneOffset);
        }

        /// <summary>
        /// Both bounds and the offset go to the repository as given; this method does not check
        /// that movementDateFrom comes before movementDateTo.
        /// </summary>
        public IEnumerable<Movement> GetBetweenTwoDateByCashBoxId (int id, DateTime movementDateFrom, DateTime movementDateTo, int timezoneOffset){
            return _movementRepository.GetBetweenTwoDateByCashBoxId(id, movementDateFrom, movementDateTo, timezoneOffset);
        }

        public Movement GetById(int id)
        {
            return _movementRepository.GetById(id);
        }

        /// <summary>
        /// Returns a collection rather than a single Movement, so one operation id can match
        /// several movements.
        /// </summary>
        public IEnumerable<Movement> GetByOperationId(int operationId)
        {
            return _movementRepository.GetByOperationId(operationId);
        }

        public Movement Create(Movement movement)
        {
            return _movementRepository.Create(movement);
        }

        public Movement Update(Movement movement)
        {
            return _movementRepository.Update(movement);
        }

        public bool Delete(int id)
        {
            return _movementRepository.Delete(id);
        }
    }
}
