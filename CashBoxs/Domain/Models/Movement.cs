/*
 * A single cash box movement: a dated, numbered entry with an amount, incoming and outgoing parts,
 * and balances before and after. It must reference a cash box and an operation type. It may also
 * reference an operation, an analytical assignment, a cash box status and a campaign, and the
 * nullable foreign keys mark those optional links. Audit fields track creation and last update.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class Movement
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string Label { get; set; }
        public int Number { get; set; }
        /// <summary>
        /// StartingBalance and EndingBalance are stored values alongside Amount, not computed in
        /// this class.
        /// </summary>
        public double StartingBalance { get; set; }
        public double EndingBalance { get; set; }
        public double Amount { get; set; }
        public double IncomingAmount { get; set; }
        public double OutcomingAmount { get; set; }
        public int SiteId { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationUserId { get; set; }
        public string CreationUserName { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string LastUpdateUserId { get; set; }
        public string LastUpdateUserName { get; set; }
        [ForeignKey("OperationType")]
        public int OperationTypeId { get; set; }
        public OperationType OperationType { get; set; }
        [ForeignKey("Operation")]
        public int? OperationId { get; set; }
        public Operation Operation { get; set; }
        [ForeignKey("CashBox")]
        public int CashBoxId { get; set; }
        public CashBox CashBox { get; set; }
        [ForeignKey("AnalyticalAssignment")]
        public int? AnalyticalAssignmentId { get; set; }
        public AnalyticalAssignment AnalyticalAssignment { get; set; }
        [ForeignKey("CashBoxStatus")]
        public int? CashBoxStatusId { get; set; }
        public CashBoxStatus CashBoxStatus { get; set; }
        [ForeignKey("Campaign")]
        public int? CampaignId { get; set; }
        public Campaign Campaign { get; set; }
    }
}
