/*
 * Application-layer service for AnalyticalAssignment that adds no logic of its own: every method
 * returns exactly what the matching IAnalyticalAssignmentRepository method returns. Results for a
 * missing id or a failed write are therefore whatever the repository yields.
 */
using System.Collections.Generic;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;

namespace OilMill_CashBox_Backend.CashBoxs.Application.Services
{
    public class AnalyticalAssignmentService : IAnalyticalAssignmentService
    {
        /// <summary>
        /// This is the class's only state; it is supplied through the constructor and shared by all
        /// calls on this instance.
        /// </summary>
        private readonly IAnalyticalAssignmentRepository _analyticalAssignmentRepository;
        public AnalyticalAssignmentService(IAnalyticalAssignmentRepository analyticalAssignmentRepository)
        {
            _analyticalAssignmentRepository = analyticalAssignmentRepository;
        }

        public IEnumerable<AnalyticalAssignment> GetAll()
        {
            return _analyticalAssignmentRepository.GetAll();
        }

        public AnalyticalAssignment GetById(int id)
        {
            return _analyticalAssignmentRepository.GetById(id);
        }

        public AnalyticalAssignment Create(AnalyticalAssignment analyticalAssignment)
        {
            return _analyticalAssignmentRepository.Create(analyticalAssignment);
        }

        public AnalyticalAssignment Update(AnalyticalAssignment analyticalAssignment)
        {
            return _analyticalAssignmentRepository.Update(analyticalAssignment);
        }

        /// <summary>
        /// Returns the repository's bool unchanged; this layer does not check whether the id
        /// existed first.
        /// </summary>
        public bool Delete(int id)
        {
            return _analyticalAssignmentRepository.Delete(id);
        }
    }
}
