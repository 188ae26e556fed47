/*
 * Implements the department-head contract by passing every call straight to the injected
 * repository, with no checks or changes of its own, so results and failures come from the
 * repository.
 */
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.Sites.Application.Services
{
    public class DepartmentHeadsService : IDepartmentHeadsService
    {
        /// <summary>
        /// Injected through the constructor and the only collaborator; being readonly, it is never
        /// swapped after construction.
        /// </summary>
        private readonly IDepartmentHeadsRepository _departmentHeadsRepository;

        public DepartmentHeadsService(IDepartmentHeadsRepository departmentHeadsRepository) {
            _departmentHeadsRepository = departmentHeadsRepository;
        }
        public DepartmentHead Create(DepartmentHead departmentH)
        {
            return _departmentHeadsRepository.Create(departmentH);
        }

        /// <summary>
        /// The bool comes from the repository unchanged; this layer adds no existence check before
        /// deleting.
        /// </summary>
        public bool Delete(int id)
        {
            return _departmentHeadsRepository.Delete(id);
        }

        public IEnumerable<DepartmentHead> Get()
        {
            return _departmentHeadsRepository.Get();
        }

        public void Update(DepartmentHead departmentH)
        {
            _departmentHeadsRepository.Update(departmentH);
        }
    }
}
