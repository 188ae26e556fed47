/*
 * A stored permission: an Id, a code and its group. Categories offers the group value as a
 * compile-time constant.
 */
namespace OilMill_CashBox_Backend.Auth.Domain.Models
{
    public class Permission
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public PermissionGroup Group { get; set; }

        public static class Categories
        {
            public const PermissionGroup SuperAdmins = PermissionGroup.SuperAdmins;
        }
    }
}
