/*
 * Application service for third parties. Most methods forward straight to IThirdPartyRepository,
 * but UpdateFromAM does more. It finds the stored record by IdFromAM, copies its Id, Balance, Type
 * and IsOliveSupplier onto the incoming object, and then saves the object through the same
 * repository Update as a normal edit.
 */
using System;
using System.Collections.Generic;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Services
{
    public class ThirdPartyService : IThirdPartyService
    {
        private readonly IThirdPartyRepository _thirdPartyRepository;

        public ThirdPartyService(IThirdPartyRepository thirdPartyRepository)
        {
            _thirdPartyRepository = thirdPartyRepository;
        }

        public IEnumerable<ThirdParty> GetAll()
        {
            return _thirdPartyRepository.GetAll();
        }

        public ThirdParty GetById(int id)
        {
            return _thirdPartyRepository.GetById(id);
        }
        public IEnumerable<ThirdParty> GetByType(ThirdPartyType type)
        {
            return _thirdPartyRepository.GetByType(type);
        }
        public IEnumerable<Operation> GetThirdPartiesWithBalanceMovements(int? thirdPartyId)
        {
            return _thirdPartyRepository.GetThirdPartiesWithBalanceMovements(thirdPartyId);
        }

        /// <summary>
        /// The attribute, value and nullable id are passed on unchanged, and the existence check
        /// itself is done by the repository.
        /// </summary>
        public bool VerifyExistingAttribute(String attribute, String value, int? id)
        {
            return _thirdPartyRepository.VerifyExistingAttribute(attribute, value, id);
        }

        public ThirdParty Create(ThirdParty thirdParty)
        {
            return _thirdPartyRepository.Create(thirdParty);
        }

        public ThirdParty Update(ThirdParty thirdParty)
        {
            return _thirdPartyRepository.Update(thirdParty);
        }

        /// <summary>
        /// Matches on IdFromAM rather than Id, so the Id on the incoming object is ignored and then
        /// overwritten.
        /// </summary>
        public ThirdParty UpdateFromAM(ThirdParty thirdParty)
        {
            var thirdPartyFound = _thirdPartyRepository.GetByAMId(thirdParty.IdFromAM);
            if (thirdPartyFound != null)
            {
                
                // Keeps the stored Balance, Id, Type and IsOliveSupplier, so this update changes
                // only the other fields. For example, an incoming Balance of 0 is replaced by a
                // stored 500 before saving, and Update receives the existing record's Id.
                thirdParty.Balance = thirdPartyFound.Balance;
                thirdParty.Id = thirdPartyFound.Id;
                thirdParty.Type = thirdPartyFound.Type;
                thirdParty.IsOliveSupplier = thirdPartyFound.IsOliveSupplier;
                return _thirdPartyRepository.Update(thirdParty);
            }
            else
            {
                // When no record has that IdFromAM, nothing is created or saved and the caller
                // gets null.
                return null;
            }
        }

        public bool Delete(int id)
        {
            return _thirdPartyRepository.Delete(id);
        }
    }
}
