/*
 * Contract for a site's working-hour periods: CRUD by id, a double hours figure for one date given
 * a timezone offset, and a string-returning check of a candidate period.
 */
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Interfaces
{
    public interface IWorkingHoursService
    {
        IEnumerable<WorkingHours> Get(int siteId);
        WorkingHours Create(WorkingHours workingHours);
        WorkingHours GetById(int id);
        void Update(WorkingHours workingHours);
        bool Delete(int id);
        double GetHoursByDate(int siteId, DateTime date, int timezoneOffset);
        string VerifNewPeriod(int siteId, WorkingHours workingHours);
    }
}
