/*
 * Implements the department contract as a pass-through: each method forwards its arguments to the
 * injected repository and returns the repository's result unchanged, adding no validation.
 */
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Services
{
    public class DepartmentsService : IDepartmentsService
    {
        private readonly IDepartmentsRepository _departmentsRepository;

        public DepartmentsService(IDepartmentsRepository departmentsRepository) {
            _departmentsRepository = departmentsRepository;
        }

        public Department Create(Department department)
        {
            return _departmentsRepository.Create(department);
        }

        /// <summary>
        /// Filters by site id, whereas GetAll at the end returns departments with no site filter;
        /// both depend entirely on the repository query.
        /// </summary>
        public IEnumerable<Department> Get(int siteId)
        {
            return _departmentsRepository.Get(siteId);
        }

        /// <summary>
        /// Whatever the repository does for an unknown id, returning null or throwing, reaches the
        /// caller as is.
        /// </summary>
        public Department GetById(int id)
        {
            return _departmentsRepository.GetById(id);
        }

        public void Update(Department department)
        {
            _departmentsRepository.Update(department);
        }

        public bool Delete(int id)
        {
            return _departmentsRepository.Delete(id);
        }

        /// <summary>
        /// Unfiltered listing across all sites, separate from the per-site Get above.
        /// </summary>
        public IEnumerable<Department> GetAll()
        {
            return _departmentsRepository.GetAll();
        }
    }
}
