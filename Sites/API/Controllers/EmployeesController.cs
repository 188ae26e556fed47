/*
 * Exposes CRUD endpoints for the employees of the caller's site. Every action reads the integer
 * SiteId claim and only returns or changes records whose SiteId matches it. Reads come from
 * IEmployeesService and are mapped with AutoMapper to EmployeeVM. Writes accept the domain
 * Employee directly and overwrite its SiteId with the claim value. A record on another site gets
 * the same 404 as a missing one.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using OilMill_CashBox_Backend.Sites.API.ViewModels;
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System;
using System.Linq;

namespace OilMill_CashBox_Backend.Sites.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class EmployeesController : ControllerBase
    {
        private readonly IEmployeesService _employeesService;
        private readonly IMapper _mapper;

        public EmployeesController(IEmployeesService employeesService, IMapper mapper)
        {
            _employeesService = employeesService;
            _mapper = mapper;
        }

        [HttpGet]
        public IActionResult Get()
        {
            // The SiteId claim must exist and hold an integer: First throws when no claim matches,
            // and Convert.ToInt32 throws on non-numeric text. ToArray materializes the service's
            // sequence before it is mapped to EmployeeVM[].
            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            var employees = _mapper.Map<EmployeeVM[]>(_employeesService.Get(siteId).ToArray());

            return Ok(employees);
        }

        [HttpGet("{id}")]
        public IActionResult Get([FromRoute] int id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            var existing = _employeesService.GetById(id);

            // This ownership check is shared by the id-based actions: a missing record and one
            // belonging to another site both yield 404.
            if (existing == null || existing.SiteId != siteId)
            {
                return NotFound();
            }

            var employee = _mapper.Map<EmployeeVM>(existing);

            if (employee == null)
            {
                return NotFound();
            }

            return Ok(employee);
        }

        [HttpPost]
        public IActionResult Create([FromBody] Employee employee)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            // Any SiteId sent in the body is overwritten, so the created employee is placed on the
            // caller's site.
            employee.SiteId = siteId;

            var employeeResult = _employeesService.Create(employee);

            return Ok(_mapper.Map<EmployeeVM>(employeeResult));
        }

        [HttpPut("{id}")]
        public IActionResult Put([FromRoute] int id, [FromBody] Employee employee)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            // The stored record is looked up by the body's Id to confirm it exists and belongs to
            // the caller's site before anything is written.
            var existing = _employeesService.GetById(employee.Id);

            if (existing == null || existing.SiteId != siteId)
            {
                return NotFound();
            }

            // SiteId is forced to the claim value so an update cannot move the employee to another
            // site.
            employee.SiteId = siteId;

            _employeesService.Update(employee);

            return Ok();
        }

        [HttpDelete("{id}")]
        public IActionResult Delete([FromRoute] int id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            int siteId = Convert.ToInt32(User.Claims.First(c => c.Type == "SiteId").Value);

            var existing = _employeesService.GetById(id);

            if (existing == null || existing.SiteId != siteId)
            {
                return NotFound();
            }

            // Delete returning false means nothing was removed; that case is also reported as 404.
            var deleted = _employeesService.Delete(id);

            if (!deleted)
            {
                return NotFound();
            }

            return Ok();
        }
    }
}
