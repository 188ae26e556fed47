/*
 * Contract for ThirdParty records: create, read, update and delete, filtering by ThirdPartyType,
 * an update keyed on IdFromAM, a balance-movement query that returns Operations, and an
 * attribute-value existence check.
 */
using System;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Interfaces
{
    public interface IThirdPartyService
    {
        IEnumerable<ThirdParty> GetAll();
        ThirdParty GetById(int id);
        IEnumerable<ThirdParty> GetByType(ThirdPartyType type);
        ThirdParty Create(ThirdParty thirdParty);
        ThirdParty Update(ThirdParty thirdParty);
        ThirdParty UpdateFromAM(ThirdParty thirdParty);
        bool Delete(int id);
        IEnumerable<Operation> GetThirdPartiesWithBalanceMovements(int? thirdPartyId);
        /// <summary>
        /// The id is nullable, and the service forwards attribute, value and id unchanged to the
        /// repository.
        /// </summary>
        bool VerifyExistingAttribute(String attribute, String value, int? id);
    }
}
