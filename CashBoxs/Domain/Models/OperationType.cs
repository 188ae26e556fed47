/*
 * Operation type with a label, a SiteId and a set of boolean flags; every flag is false unless it
 * is set.
 */
namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public class OperationType
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public bool withOperation { get; set; }
        public bool IsCashing { get; set; }
        public bool IsOlivePurchase { get; set; }
        public bool WithAnalyticalAssignment { get; set; }
        /// <summary>
        /// Four payable flags cover cash, check, bank transfer and in-advance payment, matching the
        /// first four PaymentMode members.
        /// </summary>
        public bool IsCashPayable { get; set; }
        public bool IsCheckPayable { get; set; }
        public bool IsBankTransferPayable { get; set; }
        public bool IsInAdvancePayable { get; set; }
        public bool WithBalanceUpdate { get; set; }
        public bool WithSupplier { get; set; }
        public bool WithOliveSupplier { get; set; }
        public bool WithPartner { get; set; }
        public bool IsInitialBalance { get; set; }
        public bool IsWithholdingTax { get; set; }
        public int SiteId { get; set; } 
    }
}
