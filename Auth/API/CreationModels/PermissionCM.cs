/*
 * Request body for a permission: its code and the group it belongs to.
 */
using OilMill_CashBox_Backend.Auth.Domain.Models;

namespace OilMill_CashBox_Backend.Auth.API.CreationModels
{
    public class PermissionCM
    {
        public string Code { get; set; }
        public PermissionGroup Group { get; set; }
    }
}
