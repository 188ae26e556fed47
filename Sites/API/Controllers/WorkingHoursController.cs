/*
 * Exposes CRUD endpoints for the caller's working-hours periods, plus a query for the hours on a
 * given date. Every action takes the site from the integer SiteId claim. Records of another site
 * are treated as missing (404), and incoming records get their SiteId overwritten with the claim.
 * Domain WorkingHours objects are returned without view-model mapping. Create and update first ask
 * VerifNewPeriod to check the period and proceed only on the exact string "Valid"; any other
 * answer becomes the 400 body.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System;
using System.Linq;

namespace OilMill_CashBox_Backend.Sites.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class WorkingHoursController : ControllerBase
    {
        private readonly IWorkingHoursService _workingHoursService;

        public WorkingHoursController(IWorkingHoursService workingHoursService)
        {
            _workingHoursService = workingHoursService;
        }

        [HttpGet]
        public IActionResult Get()
        {
            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            // ToArray runs the service query before the result is serialized.
            var workingHours = _workingHoursService.Get(siteId).ToArray();

            return Ok(workingHours);
        }

        [HttpGet("{id}")]
        public IActionResult Get([FromRoute] int id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            var workingHours = _workingHoursService.GetById(id);

            // A missing record and one from another site both produce 404.
            if (workingHours == null || workingHours.SiteId != siteId)
            {
                return NotFound();
            }

            return Ok(workingHours);
        }

        [HttpPost]
        public IActionResult Create([FromBody] WorkingHours workingHours)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            // SiteId is set before VerifNewPeriod so the check sees the period as belonging to the
            // caller's site.
            workingHours.SiteId = siteId;

            string result = _workingHoursService.VerifNewPeriod(siteId, workingHours);

            // String equality here is ordinal and case-sensitive, so an answer of "valid" or
            // "Valid " would be returned as an error and nothing would be created.
            if (result == "Valid")
            {
                var createdWorkingHours = _workingHoursService.Create(workingHours);
                return Ok(createdWorkingHours);
            }
            else
            {
                return BadRequest(result);
            }
        }

        [HttpPut("{id}")]
        public IActionResult Put([FromRoute] int id, [FromBody] WorkingHours workingHours)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            // Existence and ownership are checked against the Id carried in the body.
            var existing = _workingHoursService.GetById(workingHours.Id);

            if (existing == null || existing.SiteId != siteId)
            {
                return NotFound();
            }

            workingHours.SiteId = siteId;

            // Validation runs only after SiteId is forced to the caller's site, the same order as
            // in Create.
            string result = _workingHoursService.VerifNewPeriod(workingHours.SiteId, workingHours);

            if (result == "Valid")
            {
                _workingHoursService.Update(workingHours);
                return Ok();
            }
            else
            {
                return BadRequest(result);
            }
        }

        [HttpDelete("{id}")]
        public IActionResult Delete([FromRoute] int id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            var existing = _workingHoursService.GetById(id);

            if (existing == null || existing.SiteId != siteId)
            {
                return NotFound();
            }

            // A false result from Delete also becomes 404.
            var deleted = _workingHoursService.Delete(id);

            if (!deleted)
            {
                return NotFound();
            }

            return Ok();
        }

        [HttpGet("GetHoursByDate")]
        public IActionResult GetHoursByDate([FromQuery] DateTime workDate, int timezoneOffset)
        {
            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            // How the offset is combined with workDate is decided inside the service; the action
            // returns the double it computes unchanged.
            double workingHours = _workingHoursService.GetHoursByDate(siteId, workDate, timezoneOffset);

            return Ok(workingHours);
        }
    }
}
