/*
 * Manages permissions through an EF Core AuthContext, covering the permission catalog, the links
 * between permissions and roles, and the permissions granted to users. Changing a role also
 * changes its current members. Adding a permission or group to a role inserts UserPermissions rows
 * for each user in UserRoles with that role id, and removing them deletes those rows. Deletions
 * use new instances that carry only the key, not entities loaded from the database. Each method
 * that changes data stages all of its changes and commits them with one SaveChanges at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.Auth.Data.Contexts;
using OilMill_CashBox_Backend.Auth.Data.Interfaces;
using OilMill_CashBox_Backend.Auth.Domain.Models;

namespace OilMill_CashBox_Backend.Auth.Data.Repositories
{
    public class PermissionsRepository : IPermissionsRepository
    {
        /// <summary>
        /// Every method shares this context, so each SaveChanges here also commits any changes
        /// already tracked on it.
        /// </summary>
        private readonly AuthContext _ctx;

        public PermissionsRepository(AuthContext ctx)
        {
            _ctx = ctx;
        }

        public IEnumerable<Permission> GetAll()
        {
            // Returns the DbSet itself, so nothing runs until the caller enumerates it, and each
            // enumeration queries again.
            return _ctx.Permissions;
        }

        public Permission Create(Permission permission)
        {
            _ctx.Permissions.Add(permission);
            // After the save, EF writes any key the store generates back onto the same instance,
            // so the returned object carries it.
            _ctx.SaveChanges();

            return permission;
        }

        public Dictionary<PermissionGroup, List<Permission>> GetAllGrouped()
        {
            // AsEnumerable loads every permission and groups them in memory. Groups with no
            // permissions get no key in the dictionary.
            return _ctx.Permissions.AsEnumerable().GroupBy(p => p.Group).ToDictionary(g => g.Key, g => g.ToList());
        }

        public void GrantUserPermission(UserPermissions userPermission)
        {
            // If a row with this user and permission pair already exists, the method does nothing
            // and raises no error.
            if (!_ctx.UserPermissions.Any(up => up.UserId == userPermission.UserId && up.PermissionId == userPermission.PermissionId))
            {
                _ctx.UserPermissions.Add(userPermission);
                _ctx.SaveChanges();
            }
        }

        public IEnumerable<Permission> GetForUser(string userId, PermissionGroup? group)
        {
            // This stays a deferred query. With a null group, permissions from every group are
            // returned.
            var us = _ctx.UserPermissions.Include(up => up.User).Include(up => up.Permission).Where(up => up.UserId == userId);
            if (group.HasValue)
            {
                us = us.Where(up => up.Permission.Group == group);
            }

            return us.Select(up => up.Permission);
        }

        public void AddRolePermission(int permissionId, string roleId)
        {
            // This link is only staged. The Any checks below query the database and do not see
            // rows added earlier in this call.
            _ctx.PermissionsRoles.Add(new PermissionsRoles
            {
                PermissionId = permissionId, 
                RoleId = roleId
            });
            
            // ToList loads the role's members before the loop, so the Any queries inside it run
            // one after another.
            var usersToGrant = _ctx.UserRoles.Where(ur => ur.RoleId == roleId).ToList();

            foreach (var roleUser in usersToGrant)
            {
                if (!_ctx.UserPermissions.Any(rp => rp.PermissionId == permissionId && rp.UserId == roleUser.UserId))
                {
                    _ctx.UserPermissions.Add(new UserPermissions
                    {
                        PermissionId = permissionId, 
                        UserId = roleUser.UserId
                    });
                }
            }
            _ctx.SaveChanges();
        }

        public void RemoveRolePermission(int permissionId, string roleId)
        {
            // Removing a new instance that carries only the key marks that row Deleted, and
            // SaveChanges then deletes it by key.
            _ctx.PermissionsRoles.Remove(new PermissionsRoles
            {
                PermissionId = permissionId, 
                RoleId = roleId
            });
            
            var usersToRemove = _ctx.UserRoles.Where(ur => ur.RoleId == roleId).ToList();

            foreach (var roleUser in usersToRemove)
            {
                // Like the group removal below, only users who hold this grant are removed.
                if (_ctx.UserPermissions.Any(up => up.PermissionId == permissionId && up.UserId == roleUser.UserId))
                {
                    _ctx.UserPermissions.Remove(new UserPermissions
                    {
                        PermissionId = permissionId, 
                        UserId = roleUser.UserId
                    });
                }
            }
            
            _ctx.SaveChanges();
        }

        public Dictionary<PermissionGroup, List<Permission>> GetByRoleGrouped(string roleId)
        {
            // Filters by role in the query, then groups in memory. For example, a role linked to A
            // and B in group X and C in group Y yields {X:[A,B], Y:[C]}.
            return 
                _ctx.PermissionsRoles
                    .Where(rp => rp.RoleId == roleId)
                    .Include(rp => rp.Permission)
                    .Select(rp => rp.Permission)
                    .AsEnumerable()
                    .GroupBy(p => p.Group)
                    .ToDictionary(g => g.Key, g => g.ToList());
        }

        public void AddPermissionGroupToRole(string roleId, PermissionGroup group)
        {
            // Both lists are loaded up front. With 3 permissions and 4 members, the loops run up
            // to 3 + 3×4 = 15 Any queries.
            var toAdd = _ctx.Permissions.Where(p => p.Group == group).ToList();
            var usersToGrant = _ctx.UserRoles.Where(ur => ur.RoleId == roleId).ToList();

            foreach (var permission in toAdd)
            {
                // Links the role already has are skipped, so running this again for the same group
                // adds no duplicate links.
                if (!_ctx.PermissionsRoles.Any(rp => rp.PermissionId == permission.Id && rp.RoleId == roleId))
                {
                    _ctx.PermissionsRoles.Add(new PermissionsRoles
                    {
                        PermissionId = permission.Id,
                        RoleId = roleId
                    });
                }

                foreach (var roleUser in usersToGrant)
                {
                    if (!_ctx.UserPermissions.Any(rp => rp.PermissionId == permission.Id && rp.UserId == roleUser.UserId))
                    {
                        _ctx.UserPermissions.Add(new UserPermissions
                        {
                            PermissionId = permission.Id,
                            UserId = roleUser.UserId
                        });
                    }
                }
            }
            _ctx.SaveChanges();
        }

        public void RemovePermissionGroupToRole(string roleId, PermissionGroup group)
        {
            var toRemove = _ctx.Permissions.Where(p => p.Group == group).ToList();
            var usersToRemove = _ctx.UserRoles.Where(ur => ur.RoleId == roleId).ToList();

            foreach (var permission in toRemove)
            {
                // User grants are removed only in this branch. A permission in the group that is
                // not linked to the role leaves its grants alone.
                if (_ctx.PermissionsRoles.Any(pr => pr.PermissionId == permission.Id && pr.RoleId == roleId))
                {
                    _ctx.PermissionsRoles.Remove(new PermissionsRoles
                    {
                        PermissionId = permission.Id,
                        RoleId = roleId
                    });

                    // The Where runs lazily, so each member costs one Any query as the loop
                    // reaches it.
                    foreach (var roleUser in usersToRemove.Where(ru => _ctx.UserPermissions.Any(up => up.PermissionId == permission.Id && up.UserId == ru.UserId)))
                    {
                        _ctx.UserPermissions.Remove(new UserPermissions
                        {
                            PermissionId = permission.Id,
                            UserId = roleUser.UserId
                        });
                    }
                }
            }

            _ctx.SaveChanges();
        }

        public bool CheckPermission(PermissionGroup group, string code)
        {
            return 
                _ctx.Permissions.Any(p => p.Group == group && p.Code.ToLower() == code.ToLower());
        }

        public Permission Delete(int id)
        {
            // First throws InvalidOperationException when no permission has this id.
            var p = _ctx.Permissions.First(p => p.Id == id);
            _ctx.Permissions.Remove(p);
            _ctx.SaveChanges();

            return p;
        }
    }
}
