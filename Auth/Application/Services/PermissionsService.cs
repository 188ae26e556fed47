/*
 * Manages permissions mostly by passing calls straight to the permissions repository. Create is
 * the only method with its own logic: it stores a new permission and then hands it out to users
 * and roles. Users come from the Identity UserManager or the users repository, while role links
 * and user grants are written through the permissions repository. SuperAdmin members receive every
 * newly created permission, either through the grant-to-all path or through the final SuperAdmin
 * loop.
 */
using OilMill_CashBox_Backend.Core.Bus;
using System;
using System.Threading.Tasks;
using System.Linq;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using System.Collections.Generic;
using OilMill_CashBox_Backend.Auth.Data.Interfaces;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;
using Microsoft.AspNetCore.Identity;

namespace OilMill_CashBox_Backend.Auth.Application.Services
{
    public class PermissionsService : IPermissionsService
    {
        private readonly IPermissionsRepository _permissionsRepository;
        private readonly IUsersRepository _usersRepository;
        private readonly UserManager<User> _userManager;
        private readonly IEventBus _bus;

        public PermissionsService(IPermissionsRepository permissionsRepository, IUsersRepository usersRepository,
                          UserManager<User> userManager,
                          IEventBus bus
                          )
        {
            _permissionsRepository = permissionsRepository;
            _usersRepository = usersRepository;
            _userManager = userManager;
            _bus = bus;
        }

        public IEnumerable<Permission> GetAll()
        {
            return _permissionsRepository.GetAll();
        }

        public Permission Delete(int id)
        {
            return _permissionsRepository.Delete(id);
        }

        /// <summary>
        /// There are three outcomes. With grantToAll, every user and every role gets the permission
        /// and the method returns early. Otherwise, each role in the array and each of its members
        /// gets it. In every case, SuperAdmin members end up holding it.
        /// </summary>
        public async Task<Permission> Create(Permission _permission,
                                       bool grantToAll, IdentityRole[] roles)
        {
            // The returned entity, not the argument, supplies the Id used by every grant below, so
            // the permission must be stored before any grant is written.
            var permission = _permissionsRepository.Create(_permission);


            if (grantToAll)
            {
                var users = _userManager.Users.ToList();

                foreach (var u in users)
                {

                    var userPermission = new UserPermissions()
                    {
                        UserId = u.Id,
                        PermissionId = permission.Id
                    };

                    _permissionsRepository.GrantUserPermission(userPermission);
                }

                var allRoles = _usersRepository.GetRoles();

                foreach (var role in allRoles)
                {
                    _permissionsRepository.AddRolePermission(permission.Id, role.Id);
                }

                // Returning here skips the SuperAdmin step, because SuperAdmin members were
                // already among all users.
                return permission;
            }

            // roles must not be null when grantToAll is false, because Length is read directly. An
            // empty array skips straight to the SuperAdmin grants, so only SuperAdmin members
            // receive the permission.
            if(roles.Length != 0)
            {

                // Each entry returned for the chosen roles carries a UserId, and that user
                // receives a direct grant.
                var rolesUsers = _usersRepository.GetRolesUsers(roles);

                foreach(var ru in rolesUsers)
                {
                    var userPermission = new UserPermissions()
                    {
                        UserId = ru.UserId,
                        PermissionId = permission.Id
                    };

                    _permissionsRepository.GrantUserPermission(userPermission);
                }

                foreach(var role in roles)
                {
                    _permissionsRepository.AddRolePermission(permission.Id, role.Id);
                }
            }

            // Runs on both the role path and the empty-roles path. A SuperAdmin who is also in a
            // chosen role reaches GrantUserPermission a second time, so a repeated user and
            // permission pair is handled by the repository.
            var superAdminUsers = await _userManager.GetUsersInRoleAsync("SuperAdmin");
            foreach (var u in superAdminUsers)
            {

                var userPermission = new UserPermissions()
                {
                    UserId = u.Id,
                    PermissionId = permission.Id
                };

                _permissionsRepository.GrantUserPermission(userPermission);
            }

            return permission;
        }

        public void CheckPermission(PermissionGroup group, string code, string groupName)
        {
            _permissionsRepository.CheckPermission(group, code);
        }

        public Dictionary<PermissionGroup, List<Permission>> GetAllGrouped()
        {
            return _permissionsRepository.GetAllGrouped();
        }

        public IEnumerable<Permission> GetForUser(string userId, PermissionGroup? group)
        {
            return _permissionsRepository.GetForUser(userId, group);
        }

        public void AddRolePermission(int permissionId, string roleId)
        {
            _permissionsRepository.AddRolePermission(permissionId, roleId);
        }

        public void RemoveRolePermission(int permissionId, string roleId)
        {
            _permissionsRepository.RemoveRolePermission(permissionId, roleId);
        }

        public Dictionary<PermissionGroup, List<Permission>> GetByRoleGrouped(string id)
        {
            return _permissionsRepository.GetByRoleGrouped(id);
        }

        public void AddPermissionGroupToRole(string roleId, PermissionGroup group)
        {
            _permissionsRepository.AddPermissionGroupToRole(roleId, group);
        }

        public void RemovePermissionGroupToRole(string roleId, PermissionGroup group)
        {
            _permissionsRepository.RemovePermissionGroupToRole(roleId, group);
        }
    }
}
