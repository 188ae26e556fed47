/*
 * Third party kinds with default values Supplier 0 and Partner 1.
 */
namespace OilMill_CashBox_Backend.CashBoxs.Domain.Models
{
    public enum ThirdPartyType
    {
        Supplier,
        Partner
    }
}
