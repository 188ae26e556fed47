/*
 * Grants one permission to one user; the user id and permission id together form the key.
 */
namespace OilMill_CashBox_Backend.Auth.Domain.Models
{
    public class UserPermissions
    {
        public string UserId { get; set; }
        public User User { get; set; }
        public int PermissionId { get; set; }
        public Permission Permission { get; set; }
    }
}
