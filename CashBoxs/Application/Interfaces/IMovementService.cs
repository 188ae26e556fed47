/*
 * Contract for querying and editing Movement records: a filtered listing that also reports a count
 * through an out parameter, lookups by cash box, operation or operation type, and single-record
 * create, read, update and delete.
 */
using System;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Interfaces
{
    public interface IMovementService
    {
        IEnumerable<Movement> GetAll(MovementFilter filter, out int count);
        IEnumerable<Movement> GetByCashBoxId(int id);
        IEnumerable<Movement> GetUnclosedMovementsByCashBoxId (int id);
        /// <summary>
        /// The date-based lookups take an integer timezoneOffset in addition to the dates, and the
        /// service passes it on unchanged.
        /// </summary>
        IEnumerable<Movement> GetByDateMovementsByCashBoxId (int id, DateTime date, int timezoneOffset);
        IEnumerable<Movement> GetBetweenTwoDateByCashBoxId (int id, DateTime movementDateFrom, DateTime movementDateTo, int timezoneOffset);
        IEnumerable<Movement> GetByOperationId(int operationId);
        IEnumerable<Movement> GetByOperationTypeId(int operationTypeId);
        Movement GetById(int id);
        Movement Create(Movement movement);
        Movement Update(Movement movement);
        bool Delete(int id);
    }
}
