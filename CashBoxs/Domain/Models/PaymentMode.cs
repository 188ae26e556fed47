/*
 * Payment modes with default int values, Cash 0 through AvancementOnCharges 5.
 */
namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public enum PaymentMode
    {
        Cash,
        Check,
        BankTransfer,
        InAdvance,
        WithholdingTax,
        AvancementOnCharges,
    }
}
