/*
 * Application service for CashBoxStatus records that delegates each call, with its arguments and
 * result unchanged, to ICashBoxStatusRepository; it has no logic or state beyond that repository
 * reference.
 */
using System.Collections.Generic;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Services
{
    public class CashBoxStatusService : ICashBoxStatusService
    {
        /// <summary>
        /// Set once in the constructor and never replaced, since the field is readonly.
        /// </summary>
        private readonly ICashBoxStatusRepository _cashBoxStatusRepository;
        public CashBoxStatusService(ICashBoxStatusRepository cashBoxStatusRepository)
        {
            _cashBoxStatusRepository = cashBoxStatusRepository;
        }

        public IEnumerable<CashBoxStatus> GetAll()
        {
            return _cashBoxStatusRepository.GetAll();
        }

        public CashBoxStatus GetById(int id)
        {
            return _cashBoxStatusRepository.GetById(id);
        }
        /// <summary>
        /// The id here is a cash box id, not a status id, in contrast to GetById and Delete.
        /// </summary>
        public IEnumerable<CashBoxStatus> GetCashBoxStatusesByCashBoxId(int id)
        {
            return _cashBoxStatusRepository.GetCashBoxStatusesByCashBoxId(id);
        }

        /// <summary>
        /// Create and Update hand the caller's object to the repository and return what it returns,
        /// with no checks in this layer.
        /// </summary>
        public CashBoxStatus Create(CashBoxStatus cashBoxStatus)
        {
            return _cashBoxStatusRepository.Create(cashBoxStatus);
        }

        public CashBoxStatus Update(CashBoxStatus cashBoxStatus)
        {
            return _cashBoxStatusRepository.Update(cashBoxStatus);
        }

        public bool Delete(int id)
        {
            return _cashBoxStatusRepository.Delete(id);
        }
    }
}
