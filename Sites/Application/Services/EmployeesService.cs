/*
 * Implements the employee contract by forwarding each call to the injected repository and
 * returning its result unchanged; no validation or mapping happens here.
 */
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Services
{
    public class EmployeesService : IEmployeesService
    {
        private readonly IEmployeesRepository _employeesRepository;

        public EmployeesService(IEmployeesRepository employeesRepository) {
            _employeesRepository = employeesRepository;
        }

        public Employee Create(Employee employee)
        {
            return _employeesRepository.Create(employee);
        }

        public bool Delete(int id)
        {
            return _employeesRepository.Delete(id);
        }

        /// <summary>
        /// Lists by site id, while GetById, Update and Delete below work by employee id.
        /// </summary>
        public IEnumerable<Employee> Get(int siteId)
        {
            return _employeesRepository.Get(siteId);
        }

        public Employee GetById(int id)
        {
            return _employeesRepository.GetById(id);
        }

        /// <summary>
        /// Nothing is returned, so a failed update can only surface as an exception thrown by the
        /// repository.
        /// </summary>
        public void Update(Employee employee)
        {
            _employeesRepository.Update(employee);
        }
    }
}
