/*
 * Contract for reading, creating and deleting permissions, and for linking them to roles and users
 * either one at a time or as a whole permission group.
 */
using Microsoft.AspNetCore.Identity;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OilMill_CashBox_Backend.Auth.Application.Interfaces
{
    public interface IPermissionsService
    {
        IEnumerable<Permission> GetAll();

        Permission Delete(int id);

        Dictionary<PermissionGroup, List<Permission>> GetAllGrouped();

        IEnumerable<Permission> GetForUser(string userId, PermissionGroup? group);

        void AddRolePermission(int permissionId, string roleId);
        void RemoveRolePermission(int permissionId, string roleId);

        Dictionary<PermissionGroup, List<Permission>> GetByRoleGrouped(string id);

        void AddPermissionGroupToRole(string roleId, PermissionGroup group);

        void RemovePermissionGroupToRole(string roleId, PermissionGroup group);

        /// <summary>
        /// When the flag is true, the implementation grants the new permission to every user and
        /// every role and does not use the role array. Otherwise the array decides who receives it.
        /// </summary>
        Task<Permission> Create(Permission permission, bool permissionParamsGrantToAll, IdentityRole[] permissionParamsRoles);

        void CheckPermission(PermissionGroup group, string code, string groupName);
    }
}
