/*
 * Contract for permission storage: plain and grouped listings, where a grouped result maps each
 * PermissionGroup to its permissions; creating and deleting; granting one to a user; lookups for a
 * user with an optional group; role links one at a time or a whole group at once; and a check by
 * group and code.
 */
using System.Collections.Generic;
using OilMill_CashBox_Backend.Auth.Domain.Models;

namespace OilMill_CashBox_Backend.Auth.Data.Interfaces
{
    public interface IPermissionsRepository
    {
        IEnumerable<Permission> GetAll();
        Permission Create(Permission permission);
        Dictionary<PermissionGroup, List<Permission>> GetAllGrouped();
        void GrantUserPermission(UserPermissions userPermission);
        IEnumerable<Permission> GetForUser(string userId, PermissionGroup? group);
        void AddRolePermission(int permissionId, string roleId);
        void RemoveRolePermission(int permissionId, string roleId);
        Dictionary<PermissionGroup, List<Permission>> GetByRoleGrouped(string roleId);
        void AddPermissionGroupToRole(string roleId, PermissionGroup group);
        void RemovePermissionGroupToRole(string roleId, PermissionGroup group);
        bool CheckPermission(PermissionGroup group, string code);
        Permission Delete(int id);
    }
}
