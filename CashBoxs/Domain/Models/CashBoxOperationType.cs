/*
 * Join entity linking a cash box to an operation type it accepts.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class CashBoxOperationType
    {
        /// <summary>
        /// The ForeignKey attribute names the navigation property below, pairing CashBoxId with
        /// CashBox; OperationTypeId is paired with OperationType the same way.
        /// </summary>
        [ForeignKey("CashBox")]
        public int CashBoxId { get; set; }
        public CashBox CashBox { get; set; }
        [ForeignKey("OperationType")]
        public int OperationTypeId { get; set; }
        public OperationType OperationType { get; set; }
    }
}
