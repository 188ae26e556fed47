/*
 * Snapshot of a cash box over a StartDate to EndDate span, with starting and ending balances,
 * incoming and outgoing totals, and audit fields. It belongs to exactly one cash box, may belong
 * to a campaign, and groups movements through its Movements collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class CashBoxStatus
    {
        public int Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Number { get; set; }
        public double StartingBalance { get; set; }
        public double EndingBalance { get; set; }
        public double Amount { get; set; }
        public double IncomingsAmount { get; set; }
        public double OutcomingsAmount { get; set; }
        public int SiteId { get; set; }
        /// <summary>
        /// The creation and last update fields record when and by whom, storing both the user id
        /// and the user name.
        /// </summary>
        public DateTime CreationDate { get; set; }
        public string CreationUserId { get; set; }
        public string CreationUserName { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string LastUpdateUserId { get; set; }
        public string LastUpdateUserName { get; set; }
        [ForeignKey("CashBox")]
        public int CashBoxId { get; set; }
        public CashBox CashBox { get; set; }
        /// <summary>
        /// CampaignId is nullable, so a status may have no campaign, while CashBoxId is not
        /// nullable and every status needs a cash box.
        /// </summary>
        [ForeignKey("Campaign")]
        public int? CampaignId { get; set; }
        public Campaign Campaign { get; set; }
        public ICollection<Movement> Movements { get; set; }


    }
}
