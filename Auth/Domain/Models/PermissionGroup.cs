/*
 * Only SuperAdmins is named, but other integer values still cast and store.
 */
namespace OilMill_CashBox_Backend.Auth.Domain.Models
{
    public enum PermissionGroup
    {
        SuperAdmins
    }
}
