/*
 * Manages roles through ASP.NET Core Identity's RoleManager and UserManager, and keeps
 * role-derived permissions in step with membership through the users repository. Most async
 * Identity calls are blocked on with .Result so the interface stays synchronous; only UpdateRole
 * awaits.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using System;
using System.Linq;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using OilMill_CashBox_Backend.Auth.Data.Interfaces;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;

namespace OilMill_CashBox_Backend.Auth.Application.Services
{
    public class RolesService : IRolesService
    {
        private readonly UserManager<User> _userManager;
        private readonly RoleManager<IdentityRole> _roleManager;
        private readonly IUsersRepository _usersRepository;

        public RolesService(UserManager<User> userManager, RoleManager<IdentityRole> roleManager, IUsersRepository usersRepository)
        {
            _userManager = userManager;
            _roleManager = roleManager;
            _usersRepository = usersRepository;
        }

        public IdentityResult CreateRole(string name)
        {
            var role = new IdentityRole
            {
                Name = name,
            };

            // Returns Identity's result as is, so a duplicate or invalid name comes back as a
            // failed result rather than an exception.
            return _roleManager.CreateAsync(role).Result;
        }

        public string[] GetUserRoles(User user)
        {
            return _userManager.GetRolesAsync(user).Result.ToArray<string>();
        }

        public void AddUserToRole(User user, string roleName)
        {

            // Membership changes first. If it fails, the exception fires before any permission is
            // granted, so grants never get ahead of membership.
            if (!_userManager.AddToRoleAsync(user, roleName).Result.Succeeded)
            {
                throw new Exception("Failed to add user to role");
            }

            // The role is fetched by name because the permission grant needs its Id.
            var role = _usersRepository.GetRoleByName(roleName);

            _usersRepository.GrantRolePermissions(user.Id, role.Id);
        }

        public void ExcludeUserOfRole(User user, string roleName)
        {
            if (!_userManager.RemoveFromRolesAsync(user, new[] { roleName } ).Result.Succeeded)
            {
                throw new Exception("Failed to exclude user from role");
            }

            // Mirrors AddUserToRole: the role's permissions are revoked only after Identity has
            // removed the membership.
            var role = _usersRepository.GetRoleByName(roleName);

            _usersRepository.DenyRolePermissions(user.Id, role.Id);
        }

        public IList<IdentityRole> GetRoles()
        {
            return _usersRepository.GetRoles();
        }

        public async Task UpdateRole(IdentityRole _role)
        {
            // The incoming role's Id is used only to find the stored role. Only its Name is
            // copied, onto the stored instance, which is the one that gets saved.
            var role = await _roleManager.FindByIdAsync(_role.Id);
            if (role == null)
                throw new InvalidOperationException("Role not found");

            await _roleManager.SetRoleNameAsync(role, _role.Name);

            await _roleManager.UpdateAsync(role);

        }
    }
}
