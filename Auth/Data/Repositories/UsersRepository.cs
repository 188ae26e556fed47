/*
 * Reads users, roles and refresh tokens through the auth context and role manager, and keeps the
 * user-permission link rows up to date. Each method that writes calls SaveChanges itself, so every
 * call commits on its own instead of joining a caller's unit of work. The bulk grant and deny
 * methods queue all their changes and save once at the end. Read methods that return IEnumerable
 * hand back unexecuted queries that run only when the caller enumerates them.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.Auth.Data.Contexts;
using OilMill_CashBox_Backend.Auth.Data.Interfaces;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using System.Collections.Generic;
using System.Linq;

namespace OilMill_CashBox_Backend.Auth.Data.Repositories
{
    public class UsersRepository : IUsersRepository
    { 
        private readonly AuthContext _ctx;
        private RoleManager<IdentityRole> _roleManager;

        public UsersRepository(AuthContext ctx, RoleManager<IdentityRole> roleManager)
        {
            _ctx = ctx;
            _roleManager = roleManager;
        }

        /// <summary>
        /// Returns the users set as a query: nothing loads until enumeration, and each enumeration
        /// queries again.
        /// </summary>
        public IEnumerable<User> GetAll()
        {
            return _ctx.Users;
        }
        public IEnumerable<User> GetSiteUsers(int siteId)
        {
            return _ctx.Users.Where(u => u.SiteId == siteId);
        }
        public void DeleteUser(User user)
        {
            _ctx.Remove(user);
            _ctx.SaveChanges();
        }
        public IList<IdentityRole> GetRoles()
        {
            // Leaves out only the role named exactly SuperAdmin, then materialises the rest so the
            // list no longer depends on the query.
            return _roleManager.Roles.Where(r => r.Name != "SuperAdmin").ToList();
        }
        public IdentityRole GetRoleById(string id)
        {
            // Yields null when no role has this id.
            return _roleManager.Roles.FirstOrDefault(r => r.Id == id);
        }
        public string GetLastUsername(string username)
        {
            // Matches the upper-cased name itself or the name with a numbered suffix and takes the
            // highest one, longest first, so "JOHN.10" sorts above "JOHN.9". Returns null when
            // nothing matches.
            return _ctx.Users.Select(u => u.UserName).OrderByDescending(s => s.Length).ThenByDescending(s => s)
                .FirstOrDefault(s => s.ToUpper() == username.ToUpper() || s.ToUpper().StartsWith(username.ToUpper() + "."));
        }

        /// <summary>
        /// Marking old as used and adding the new token go out in one SaveChanges, provided old is
        /// tracked by this context, as a token returned by GetLastRefreshToken is. A null old just
        /// stores the new token.
        /// </summary>
        public void SaveRefreshToken(RefreshToken refreshToken, RefreshToken old)
        {
            if (old != null)
            {
                old.Used = true;
            }

            _ctx.RefreshTokens.Add(refreshToken);
            _ctx.SaveChanges();
        }

        public RefreshToken GetLastRefreshToken(string userId, string connectionId)
        {
            // Returns the first token for this user and connection that is unused and not yet
            // expired, or null. Expiry is compared against local time, so ExpirationDate is read
            // as local time.
            return _ctx.RefreshTokens.FirstOrDefault(rt => rt.UserId == userId
                                                          && rt.ConnectionId == connectionId
                                                          && System.DateTime.Now < rt.ExpirationDate
                                                          && rt.Used == false);
        }

        public void GrantUserPermission(string id, int permissionId)
        {
            // Adds and saves only when the link is absent, so granting the same permission twice
            // does nothing the second time.
            if (!_ctx.UserPermissions.Any(up => up.UserId == id && up.PermissionId == permissionId))
            {
                _ctx.UserPermissions.Add(
                    new UserPermissions { UserId = id, PermissionId = permissionId});
                _ctx.SaveChanges();
            }
        }

        public void GrantRolePermissions(string userId, string roleId)
        {
            // The role's links are loaded into a list first, and each AsNoTracking check then
            // queries stored rows. Additions queued earlier in this loop are not visible to those
            // checks.
            foreach (PermissionsRoles rolePermission in _ctx.PermissionsRoles.Where(rp => rp.RoleId == roleId).ToList())
            {
                if (!_ctx.UserPermissions.AsNoTracking().Any(up => up.UserId == userId && up.PermissionId == rolePermission.PermissionId))
                {
                    _ctx.UserPermissions.Add(new UserPermissions { UserId = userId, PermissionId = rolePermission.PermissionId });
                } 
            }

            _ctx.SaveChanges();
        }

        public void DenyRolePermissions(string userId, string roleId)
        {
            foreach (PermissionsRoles rolePermission in _ctx.PermissionsRoles.Where(rp => rp.RoleId == roleId).ToList())
            {
                // Removes by a new key-only entity without loading it, only the permissions the
                // user holds.
                if (_ctx.UserPermissions.Any(up => up.UserId == userId && up.PermissionId == rolePermission.PermissionId))
                {
                    _ctx.UserPermissions.Remove(new UserPermissions { UserId = userId, PermissionId = rolePermission.PermissionId });
                }
            }

            _ctx.SaveChanges();
        }

        public void GrantAllPermissions(string id)
        {
            // Checks every permission against the stored links and saves all additions in one
            // call. With no permissions there is nothing to add.
            foreach (Permission permission in _ctx.Permissions.ToList())
            {
                if (!_ctx.UserPermissions.AsNoTracking().Any(up => up.UserId == id && up.PermissionId == permission.Id))
                {
                    _ctx.UserPermissions.Add(new UserPermissions() { UserId = id, PermissionId = permission.Id });
                }
            }

            _ctx.SaveChanges();
        }

        public void GrantAllAdminPermissions(string userId)
        {
            // Adds every non-SuperAdmins permission the user does not already hold.
            foreach (Permission permission in _ctx.Permissions.Where(p => p.Group != Permission.Categories.SuperAdmins).ToList())
            {
                if (!_ctx.UserPermissions.AsNoTracking().Any(up => up.UserId == userId && up.PermissionId == permission.Id))
                {
                    _ctx.UserPermissions.Add(new UserPermissions { UserId = userId, PermissionId = permission.Id });
                }
            }

            _ctx.SaveChanges();
        }

        public IEnumerable<IdentityUserRole<string>> GetRolesUsers(IdentityRole[] roles)
        {
            IEnumerable<string> rolesIds = roles.Select(r => r.Id);
            // Contains over the role ids becomes an IN filter on RoleId. An empty array yields no
            // rows.
            return _ctx.UserRoles.Where(roleUser => rolesIds.Contains(roleUser.RoleId));
        }

        public IdentityRole GetRoleByName(string role)
        {
            // First throws InvalidOperationException when no role has exactly this name.
            return _ctx.Roles.First(r => r.Name == role);
        }

        public void DenyUserPermission(string id, int permissionId)
        {
            // First throws when the user lacks this permission, so denying a missing permission
            // fails instead of doing nothing. GrantUserPermission, by contrast, quietly skips a
            // permission the user already has.
            UserPermissions up = _ctx.UserPermissions.First(up => up.UserId == id && up.PermissionId == permissionId);
            _ctx.UserPermissions.Remove(up);
            _ctx.SaveChanges();
        }
    }
}
