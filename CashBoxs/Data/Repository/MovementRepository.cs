/*
 * Reads and writes cash-box movements through the Entity Framework context given to the
 * constructor. Most reads keep only movements linked to a campaign flagged as current. Date
 * filters compare calendar days after shifting each stored date back by the caller's timezone
 * offset in minutes. GetAll filters in the database, then counts, sorts by a property named at
 * runtime and pages in memory. Create numbers the movement within its cash box and the current
 * campaign, links that campaign and adjusts the cash box balance in the same save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Data.Context;

namespace OilMill_CashBox_Backend.CashBoxs.Data.Repository
{
    public class MovementRepository : IMovementRepository
    {
        private readonly CashBoxsContext _ctx;
        public MovementRepository(CashBoxsContext ctx)
        {
            _ctx = ctx;
        }

        public IEnumerable<Movement> GetAll(MovementFilter filter, out int count)
        {
            // The where clause runs in the database and AsEnumerable moves the rest to memory.
            // With a TimezoneOffset of 180, a movement stored at 02:00 on the 10th becomes 23:00
            // on the 9th, so it counts as the 9th. Dates only bound the range when given, and both
            // bounds are inclusive. An IsIncomingAmount or IsOutcomingAmount of 1 keeps only rows
            // with that amount above zero. Any other non-null value matches nothing.
            var movements = _ctx.Movements
                .Where(mv => ((filter.CashBoxId == null) || (mv.CashBoxId == filter.CashBoxId.Value)) &&
                        mv.CampaignId != null && mv.Campaign.IsCurrent == true &&
                        ((filter.MovementDateFrom == null) || (mv.Date.AddMinutes(-filter.TimezoneOffset).Date >= filter.MovementDateFrom.Value.Date)) &&
                        ((filter.IsIncomingAmount == null) || ((filter.IsIncomingAmount == 1) && (mv.IncomingAmount > 0))) &&
                        ((filter.IsOutcomingAmount == null) || ((filter.IsOutcomingAmount == 1) && (mv.OutcomingAmount > 0))) &&
                        ((filter.MovementDateTo == null) || (mv.Date.AddMinutes(-filter.TimezoneOffset).Date <= filter.MovementDateTo.Value.Date)))
                .Include(aa => aa.OperationType)
                .Include(aa => aa.Operation)
                .Include(aa => aa.AnalyticalAssignment)
                .AsEnumerable();

            // The count covers every filtered movement before paging, so the caller can work out
            // the total number of pages.
            count = movements.Count();

            // Only the exact string "asc" sorts ascending; any other value, null included, sorts
            // descending.
            if (filter.SortDirection == "asc")
            {
                movements = movements.OrderBy(x => GetPropertyValue(x, filter.SortColumn));
            }
            else
            {
                movements = movements.OrderByDescending(x => GetPropertyValue(x, filter.SortColumn));
            }

            // Page is 1-based: with Page 3 and PageSize 20, the first 40 sorted movements are
            // skipped and the next 20 returned.
            movements = movements
                .Skip((filter.Page - 1) * filter.PageSize)
                .Take(filter.PageSize);

            return movements;
        }

        public Movement GetById(int id)
        {
            return _ctx.Movements.Where(m => m.Id == id).FirstOrDefault();
        }

        public IEnumerable<Movement> GetByCashBoxId(int id)
        {
            // The query is returned unexecuted and runs each time the caller enumerates it.
            return _ctx.Movements
                        .Where(m => m.CashBoxId == id && m.CampaignId != null && m.Campaign.IsCurrent == true);
        }

        public IEnumerable<Movement> GetByOperationTypeId(int operationTypeId)
        {
            return _ctx.Movements
                        .Where(m => m.OperationTypeId == operationTypeId && m.CampaignId != null && m.Campaign.IsCurrent == true);
        }

        public IEnumerable<Movement> GetUnclosedMovementsByCashBoxId(int id)
        {
            // Keeps only movements with no CashBoxStatusId. It also loads the operation together
            // with its third party.
            return _ctx.Movements
                        .Where(m => m.CashBoxId == id && m.CashBoxStatusId == null && m.CampaignId != null && m.Campaign.IsCurrent == true)
                        .Include(aa => aa.OperationType)
                        .Include(aa => aa.AnalyticalAssignment)
                        .Include(a => a.Operation)
                        .ThenInclude(op => op.ThirdParty);
        }

        public IEnumerable<Movement> GetByDateMovementsByCashBoxId(int id, DateTime date, int timezoneOffset)
        {
            return _ctx.Movements
                        .Where(m => m.CashBoxId == id && m.CampaignId != null && m.Campaign.IsCurrent == true &&
                         m.Date.AddMinutes(-timezoneOffset).Date == date.Date)
                        .Include(aa => aa.OperationType)
                        .Include(aa => aa.AnalyticalAssignment);
        }

        /// <summary>
        /// Both day bounds are inclusive and are compared after the same timezone shift that GetAll
        /// uses.
        /// </summary>
        public IEnumerable<Movement> GetBetweenTwoDateByCashBoxId(int id, DateTime movementDateFrom, DateTime movementDateTo, int timezoneOffset)
        {
            return _ctx.Movements
                        .Where(mv => mv.CashBoxId == id && mv.CampaignId != null && mv.Campaign.IsCurrent == true
                        && mv.Date.AddMinutes(-timezoneOffset).Date >= movementDateFrom.Date
                        && mv.Date.AddMinutes(-timezoneOffset).Date <= movementDateTo.Date)
                        .Include(aa => aa.Operation)
                        .ThenInclude(op => op.ThirdParty)
                        .Include(aa => aa.OperationType)
                        .Include(aa => aa.AnalyticalAssignment)
                        .AsEnumerable();
        }

        public IEnumerable<Movement> GetByOperationId(int operationId)
        {
            return _ctx.Movements
                        .Where(m => m.OperationId == operationId);
        }
        /// <summary>
        /// Funcion para crear el movimiento y asignarle un numero, ademas suma y resta los montos correspondientes
        /// </summary>
        /// <param name="movement">objeto de tipo Movement</param>
        /// <returns></returns>
        public Movement Create(Movement movement)
        {
            // The number is computed before the new movement is added, so the new movement is not
            // part of the maximum.
            movement.Number = getMovementNewNumber(movement.CashBoxId);

            // If no campaign is flagged as current, CampaignId stays null. The current-campaign
            // reads would then never return this movement.
            var campaign = _ctx.Campaigns.Where(c => c.IsCurrent).FirstOrDefault();
            movement.CampaignId = campaign?.Id;

            _ctx.Movements.Add(movement);

            // With a balance of 100, an incoming amount of 50 and an outgoing amount of 20, the
            // balance becomes 130.
            var cashBox = _ctx.CashBoxs.Find(movement.CashBoxId);
            cashBox.CashBalance = cashBox.CashBalance + movement.IncomingAmount;
            cashBox.CashBalance = cashBox.CashBalance - movement.OutcomingAmount;
            // One SaveChanges writes both the new movement and the changed balance.
            _ctx.SaveChanges();

            return movement;
        }
        /// <summary>
        /// Funcion para actualizar un movimiento
        /// </summary>
        /// <param name="movement">Objeto de tipo Movement</param>
        /// <returns></returns>
        public Movement Update(Movement movement)
        {
            // Update marks every property of the detached movement as modified, so all columns are
            // written from the object passed in.
            _ctx.Attach(movement);
            _ctx.Movements.Update(movement);
            _ctx.SaveChanges();

            return movement;
        }
        /// <summary>
        /// Funcion para eliminar el movimiento
        /// </summary>
        /// <param name="id">Id del movimiento</param>
        /// <returns></returns>
        public bool Delete(int id)
        {
            var movement = _ctx.Movements.Find(id);
            if (movement == null)
                return false;

            _ctx.Movements.Remove(movement);
            _ctx.SaveChanges();

            return true;
        }
        /// <summary>
        /// Obtiene el numero correspondiente para un nuevo movimiento
        /// </summary>
        /// <param name="cashBoxId">Id de la caja</param>
        /// <returns></returns>
        public int getMovementNewNumber(int cashBoxId)
        {
            try
            {
                // Numbering restarts for each campaign: if the highest number for this cash box in
                // the current campaign is 7, the new number is 8. With no matching rows, Max over
                // non-nullable ints throws, and the catch returns 1.
                return _ctx.Movements.AsNoTracking()
                   .Where(mv => mv.CashBoxId == cashBoxId && mv.CampaignId != null && mv.Campaign.IsCurrent == true)
                   .Select(m => m.Number)
                   .Max() + 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Obtiene el valor de una propiedad dentro de un objeto
        /// </summary>
        /// <param name="obj">Objeto a consultar</param>
        /// <param name="property">Nombre de la propiedad</param>
        /// <returns></returns>
        private static object GetPropertyValue(object obj, string property)
        {
            // The property is looked up on the runtime type by name, so SortColumn must name a
            // public property of Movement.
            return obj.GetType().GetProperty(property).GetValue(obj, null);
        }
    }
}
