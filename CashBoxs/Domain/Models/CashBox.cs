/*
 * Cash box entity holding its running CashBalance, a colour string and its site, with navigation
 * collections to its allowed operation types, movements and operations.
 */
using System.Collections.Generic;

namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class CashBox
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public double CashBalance { get; set; }
        public string BgColor { get; set; }
        public int SiteId { get; set; }
        public ICollection<CashBoxOperationType> CashBoxOperationTypes { get; set; }
        public ICollection<Movement> Movements { get; set; }
        public ICollection<Operation> Operations { get; set; }

    }
}
