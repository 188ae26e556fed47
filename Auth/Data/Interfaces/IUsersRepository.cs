/*
 * Contract for user storage: users listed in full or by site id, and deleted; roles, a role by
 * name and the user links of given roles; GetLastUsername for a name; refresh tokens saved with
 * the token they replace and looked up by user and connection; and user permissions granted or
 * denied singly, by role or all at once.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Identity;
using OilMill_CashBox_Backend.Auth.Domain.Models;

namespace OilMill_CashBox_Backend.Auth.Data.Interfaces
{
    public interface IUsersRepository
    {
        IEnumerable<User> GetAll();
        IEnumerable<User> GetSiteUsers(int siteId);
        void DeleteUser(User user);
        IList<IdentityRole> GetRoles();
        string GetLastUsername(string username);
        void SaveRefreshToken(RefreshToken refreshToken, RefreshToken old);
        RefreshToken GetLastRefreshToken(string userId, string connectionId);
        void GrantUserPermission(string id, int permissionId);
        void GrantRolePermissions(string userId, string roleId);
        void DenyRolePermissions(string userId, string roleId);
        void GrantAllPermissions(string id);
        IEnumerable<IdentityUserRole<string>> GetRolesUsers(IdentityRole[] roles);
        IdentityRole GetRoleByName(string role);
        void DenyUserPermission(string id, int permissionId);
    }
}
