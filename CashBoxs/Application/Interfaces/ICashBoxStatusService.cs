/*
 * Contract for CashBoxStatus records, with create, read, update and delete plus a lookup of all
 * statuses for one cash box; CashBoxStatusService implements it through its repository.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Interfaces
{
    public interface ICashBoxStatusService
    {
        IEnumerable<CashBoxStatus> GetAll();
        CashBoxStatus GetById(int id);
        IEnumerable<CashBoxStatus> GetCashBoxStatusesByCashBoxId(int id);
        CashBoxStatus Create(CashBoxStatus cashBoxStatus);
        CashBoxStatus Update(CashBoxStatus cashBoxStatus);
        bool Delete(int id);
        

    }
}
