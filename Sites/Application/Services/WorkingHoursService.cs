/*
 * Implements the working-hours contract by delegating every call, including the hours-by-date
 * figure and the new-period check, to the injected repository; no logic of its own runs here.
 */
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Services
{
    public class WorkingHoursService : IWorkingHoursService
    {
        private readonly IWorkingHoursRepository _workingHoursRepository;

        public WorkingHoursService(IWorkingHoursRepository workingHoursRepository) {
            _workingHoursRepository = workingHoursRepository;
        }
        public WorkingHours Create(WorkingHours workingHours)
        {
            return _workingHoursRepository.Create(workingHours);
        }

        public bool Delete(int id)
        {
            return _workingHoursRepository.Delete(id);
        }

        public IEnumerable<WorkingHours> Get(int siteId)
        {
            return _workingHoursRepository.Get(siteId);
        }

        public WorkingHours GetById(int id)
        {
            return _workingHoursRepository.GetById(id);
        }

        public void Update(WorkingHours workingHours)
        {
            _workingHoursRepository.Update(workingHours);
        }

        /// <summary>
        /// Site id, date and timezone offset pass through untouched, so any time-zone conversion
        /// and summing of hours happens in the repository.
        /// </summary>
        public double GetHoursByDate(int siteId, DateTime date, int timezoneOffset)
        {
            return _workingHoursRepository.GetHoursByDate(siteId, date, timezoneOffset);
        }

        /// <summary>
        /// The string comes straight from the repository and is not interpreted here; Create does
        /// not call this check, so callers wanting it must run it themselves first.
        /// </summary>
        public string VerifNewPeriod(int siteId, WorkingHours workingHours) {
            return _workingHoursRepository.VerifNewPeriod(siteId, workingHours);
        }
    }
}
