/*
 * Operation query criteria that add an optional cash box, third party, operation type, weighing
 * ticket number and date range to the base paging fields.
 */
using System;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Filters
{
    public class OperationFilter : BaseFilter
    {
        public int? CashBoxId { get; set; }
        public int? ThirdPartyId { get; set; }
        public int? OperationTypeId { get; set; }
        public string WeighingTicketNumber { get; set; }
        /// <summary>
        /// An int? rather than a bool, so it has three states: null, zero or another number.
        /// </summary>
        public int? WithPagination { get; set; }
        public DateTime? OperationDateFrom { get; set; }
        public DateTime? OperationDateTo { get; set; }
        public int TimezoneOffset { get; set; }
    }
}
