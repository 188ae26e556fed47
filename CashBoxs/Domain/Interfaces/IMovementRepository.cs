/*
 * Repository contract for movements: a filtered list whose count comes back through an out
 * parameter, lookups by cash box, operation type and operation, and CRUD.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces
{
    public interface IMovementRepository
    {
        IEnumerable<Movement> GetAll(MovementFilter filter, out int count);
        IEnumerable<Movement> GetByCashBoxId(int id);
        IEnumerable<Movement> GetUnclosedMovementsByCashBoxId(int id);
        /// <summary>
        /// Takes a single date together with a timezone offset, in the same int form that the
        /// filters use.
        /// </summary>
        IEnumerable<Movement> GetByDateMovementsByCashBoxId(int id, DateTime date, int timezoneOffset);
        /// <summary>
        /// Both date bounds here are non-nullable, unlike MovementFilter's optional ones.
        /// </summary>
        IEnumerable<Movement> GetBetweenTwoDateByCashBoxId(int id, DateTime movementDateFrom, DateTime movementDateTo, int timezoneOffset);
        IEnumerable<Movement> GetByOperationTypeId(int operationTypeId);
        Movement GetById(int id);
        Movement Create(Movement movement);
        Movement Update(Movement movement);
        IEnumerable<Movement> GetByOperationId(int operationId);
        Boolean Delete(int id);
    }
}
