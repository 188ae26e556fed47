/*
 * Keeps per-site working-hour periods and turns them into a daily hour count. GetHoursByDate uses
 * the site's Ramadan row when the date falls in Hijri month 9, and otherwise the non-Ramadan
 * period that spans the date. It then returns the weekday or weekend figure. VerifNewPeriod checks
 * a candidate period against the site's stored periods.
 */
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Linq;
using OilMill_CashBox_Backend.Sites.Data.Context;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace OilMill_CashBox_Backend.Sites.Data.Repositories
{
    public class WorkingHoursRepository : IWorkingHoursRepository
    {
        public readonly SitesContext _ctx;

        public WorkingHoursRepository(SitesContext ctx)
        {
            _ctx = ctx;
        }

        public WorkingHours Create(WorkingHours workingHours)
        {
            _ctx.WorkingHours.Add(workingHours);
            _ctx.SaveChanges();
            return workingHours;
        }

        public bool Delete(int id)
        {
            WorkingHours workingHours = _ctx.WorkingHours.Find(id);
            if (workingHours == null)
            {
                return false;
            }

            _ctx.WorkingHours.Remove(workingHours);
            _ctx.SaveChanges();
            return true;
        }

        public IEnumerable<WorkingHours> Get(int siteId)
        {
            return _ctx.WorkingHours.Where(wh => wh.SiteId == siteId);
        }

        public double GetHoursByDate(int siteId, DateTime date, int timezoneOffset)
        {

            Calendar hijriCalendar = new HijriCalendar();
            WorkingHours workingHours;
            
            // Si la valeur du paramètre est 9, cela signifie que le mois est Ramadan, car l'année du calendrier hijri commence à 1 (1st Muharram), donc 9 indique Ramadan.
            if (hijriCalendar.GetMonth(date) == 9) {

                // In Ramadan the stored start and end dates are not consulted; the site's first
                // Ramadan row is used whatever its range.
                workingHours = _ctx.WorkingHours.Where(wh => wh.SiteId == siteId && wh.IsRamadan == true).FirstOrDefault();
            } else {
                // Both bounds are shifted back by timezoneOffset minutes before taking the day, so
                // they are compared on the caller's calendar day. With an offset of -60, a start
                // stored at 23:30 becomes 00:30 of the next day. Both bounds are inclusive.
                workingHours = _ctx.WorkingHours.Where(wh => wh.SiteId == siteId &&
                    wh.StartDate.AddMinutes(-timezoneOffset).Date <= date && wh.EndDate.AddMinutes(-timezoneOffset).Date >= date &&
                    wh.IsRamadan == false).FirstOrDefault();
            }
            if (workingHours != null)
            {
                if (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday)
                {
                    return workingHours.NbrHours;
                }
                else
                {
                    return workingHours.NbrHours_WE;
                }
            }
            // Reached when no period matches, including a Ramadan date for a site with no Ramadan
            // row.
            return 8;
        }

        public WorkingHours GetById(int id)
        {
            return _ctx.WorkingHours.Where(wh => wh.Id == id).FirstOrDefault();
        }

        public void Update(WorkingHours workingHours)
        {
            _ctx.Attach(workingHours);
            _ctx.WorkingHours.Update(workingHours);
            _ctx.SaveChanges();
        }

        public string VerifNewPeriod(int siteId, WorkingHours workingHours)
        {
            IEnumerable<WorkingHours> listWorkingHours = Get(siteId);

            // Excluding the candidate's own Id lets an existing period be re-checked during an
            // update without clashing with itself. As a result a site can hold at most one Ramadan
            // period.
            if (workingHours.IsRamadan == true && listWorkingHours.Any(p => p.IsRamadan == true && p.Id != workingHours.Id))
            {
                return "RamadanPeriodExists";
            }
            else if(listWorkingHours.Any(p => p.Id != workingHours.Id && 
                ((p.StartDate <= workingHours.StartDate && workingHours.StartDate <= p.EndDate) || 
                (p.StartDate <= workingHours.EndDate && workingHours.EndDate <= p.EndDate) || 
                (workingHours.StartDate <= p.StartDate && p.EndDate <= workingHours.EndDate))))
            {
                // The test covers a start inside an existing period, an end inside one, or the
                // candidate enclosing one, all with inclusive bounds. An existing period from 1 to
                // 10 and a candidate from 10 to 15 overlap at 10. Ramadan periods are checked too.
                return "PeriodOverlaps";
            }
            return "Valid";
        }
    }
}
