/*
 * Repository contract for cash box statuses with CRUD methods, plus a query that returns the
 * statuses of one cash box by its id.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces
{
    public interface ICashBoxStatusRepository
    {
        IEnumerable<CashBoxStatus> GetAll();
        CashBoxStatus GetById(int id);
        IEnumerable<CashBoxStatus> GetCashBoxStatusesByCashBoxId(int id);
        CashBoxStatus Create(CashBoxStatus cashBoxStatus);
        CashBoxStatus Update(CashBoxStatus cashBoxStatus);
        Boolean Delete(int id);
    }
}
