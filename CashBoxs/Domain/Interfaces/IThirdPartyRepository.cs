/*
 * Repository contract for third parties with CRUD and lookups by id, by IdFromAM value and by
 * ThirdPartyType.
 */
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces
{
    public interface IThirdPartyRepository
    {
        IEnumerable<ThirdParty> GetAll();
        ThirdParty GetById(int id);
        ThirdParty GetByAMId(int id);
        ThirdParty Create(ThirdParty thirdParty);
        ThirdParty Update(ThirdParty thirdParty);
        Boolean Delete(int id);
        IEnumerable<ThirdParty> GetByType(ThirdPartyType type);
        /// <summary>
        /// Returns Operation records, not ThirdParty ones; the id is nullable, so a caller may pass
        /// none.
        /// </summary>
        IEnumerable<Operation> GetThirdPartiesWithBalanceMovements(int? thirdPartyId);
        /// <summary>
        /// Takes an attribute name and a value as strings, plus an optional id, and answers with a
        /// Boolean.
        /// </summary>
        Boolean VerifyExistingAttribute(string attribute, string value, int? id);
    }
}
