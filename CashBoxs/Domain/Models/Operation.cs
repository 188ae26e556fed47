/*
 * A cash box operation with a third party: date, number, payment mode and reference, optional due
 * date, weighing ticket, quantity, unit price and amount. Its cash box, third party and operation
 * type are required keys, while the analytical assignment and campaign are optional. It can own
 * several movements through its Movements collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class Operation
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string Label { get; set; }
        public int Number { get; set; }
        public PaymentMode PaymentMode { get; set; }
        public int SiteId { get; set; }
        public string PaymentReference { get; set; }
        public DateTime? DueDate { get; set; }
        public string WeighingTicketNumber { get; set; }
        /// <summary>
        /// Quantity, UnitPrice and Amount are separate stored values; nothing here keeps Amount
        /// equal to their product.
        /// </summary>
        public double Quantity { get; set; }
        public double UnitPrice { get; set; }
        public double Amount { get; set; }
        public string DocumentReference { get; set; }
        /// <summary>
        /// A nullable double, so a missing third party balance stays distinct from a zero one.
        /// </summary>
        public double? ThirPartyBalance { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationUserId { get; set; }
        public string CreationUserName { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string LastUpdateUserId { get; set; }
        public string LastUpdateUserName { get; set; }
        [ForeignKey("CashBox")]
        public int CashBoxId { get; set; }
        public CashBox CashBox { get; set; }
        [ForeignKey("ThirdParty")]
        public int ThirdPartyId { get; set; }
        public ThirdParty ThirdParty { get; set; }
        [ForeignKey("OperationType")]
        public int OperationTypeId { get; set; }
        public OperationType OperationType { get; set; }
        [ForeignKey("AnalyticalAssignment")]
        public int? AnalyticalAssignmentId { get; set; }
        public AnalyticalAssignment AnalyticalAssignment { get; set; }
        [ForeignKey("Campaign")]
        public int? CampaignId { get; set; }
        public Campaign Campaign { get; set; }
        public ICollection<Movement> Movements { get; set; }
    }
}
