/*
 * Defines storage for a site's working-hour periods, with CRUD plus two queries that compute
 * values rather than return entities.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Domain.Interfaces
{
    public interface IWorkingHoursRepository
    {
        IEnumerable<WorkingHours> Get(int siteId);
        WorkingHours Create(WorkingHours workingHours);
        WorkingHours GetById(int id);
        void Update(WorkingHours workingHours);
        bool Delete(int id);
        /// <summary>
        /// Takes the site, the date and a timezone offset together, and returns the hour total as a
        /// double.
        /// </summary>
        double GetHoursByDate(int siteId, DateTime date, int timezoneOffset);
        string VerifNewPeriod(int siteId, WorkingHours workingHours);
    }
}
