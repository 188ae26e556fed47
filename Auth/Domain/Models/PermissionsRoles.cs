/*
 * Links a permission to a role id, and that pair forms the key.
 */
namespace OilMill_CashBox_Backend.Auth.Domain.Models
{
    public class PermissionsRoles
    {
        public int PermissionId { get; set; }
        public Permission Permission { get; set; }
        public string RoleId { get; set; }
    }
}
