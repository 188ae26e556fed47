/*
 * Runs the roles, permissions and users services through BackendFactory's container, the same way
 * the running program resolves them. Each helper and step opens its own scope, so every call gets
 * fresh contexts and later reads see what earlier scopes saved. All tests in the class share one
 * BackendFactory and whatever data sits behind it. Each test therefore uses its own role names,
 * phone numbers and permission group values, so that its exact assertions see none of another
 * test's rows.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The roles, permissions and users services as the program registers them.
    /// </summary>
    public class AuthServicesTests : IClassFixture<BackendFactory>
    {
        private readonly BackendFactory _factory;

        public AuthServicesTests(BackendFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Resolves from the given scope, so the service and its contexts live only as long as that
        /// scope.
        /// </summary>
        private T Service<T>(IServiceScope scope)
        {
            return scope.ServiceProvider.GetRequiredService<T>();
        }

        /// <summary>
        /// Creates a user at site 1 and, when a role name is given, adds that user to the role in
        /// the same scope. The password test below shows the first password is the phone number
        /// given here.
        /// </summary>
        private string CreateUser(string firstname, string lastname, string phone, string role = null)
        {
            using var scope = _factory.Services.CreateScope();
            var user = new User { Firstname = firstname, Lastname = lastname, PhoneNumber = phone, SiteId = 1, Site = "Sfax" };
            // Result blocks on the create, and any failure stops the test here, before a role is
            // added.
            Assert.True(Service<IUsersService>(scope).Create(user).Result.Succeeded);
            if (role != null)
            {
                Service<IRolesService>(scope).AddUserToRole(user, role);
            }
            return user.Id;
        }

        /// <summary>
        /// Ids of the permissions the service reports for the user; a null group asks for every
        /// group.
        /// </summary>
        private int[] PermissionsOf(string userId, PermissionGroup? group = null)
        {
            using var scope = _factory.Services.CreateScope();
            return Service<IPermissionsService>(scope).GetForUser(userId, group).Select(p => p.Id).ToArray();
        }

        /// <summary>
        /// Looks up a role's Id by its name, so the role must already exist.
        /// </summary>
        private string RoleId(string name)
        {
            using var scope = _factory.Services.CreateScope();
            return Service<RoleManager<IdentityRole>>(scope).FindByNameAsync(name).Result.Id;
        }

        /// <summary>
        /// Id of the seeded SuperAdmin, found by the username BackendFactory exposes.
        /// </summary>
        private string SuperAdminId()
        {
            using var scope = _factory.Services.CreateScope();
            return Service<IUsersService>(scope).GetByUsername(BackendFactory.SuperAdmin).Id;
        }

        [Fact]
        public void RolesAreCreatedListedJoinedLeftAndRenamed()
        {
            using (var scope = _factory.Services.CreateScope())
            {
                // Cashier is new here; GetRoles lists it along with Admin but leaves out
                // SuperAdmin.
                Assert.True(Service<IRolesService>(scope).CreateRole("Cashier").Succeeded);
                var names = Service<IRolesService>(scope).GetRoles().Select(r => r.Name).ToList();
                Assert.Contains("Admin", names);
                Assert.Contains("Cashier", names);
                Assert.DoesNotContain("SuperAdmin", names);
            }

            Permission permission;
            using (var scope = _factory.Services.CreateScope())
            {
                // Created with false and an empty role list, so the Cashier role gets the
                // permission through the link added on the next line.
                permission = Service<IPermissionsService>(scope).Create(new Permission { Code = "close-box", Group = (PermissionGroup)1 }, false, new IdentityRole[0]).Result;
                Service<IPermissionsService>(scope).AddRolePermission(permission.Id, RoleId("Cashier"));
            }
            var userId = CreateUser("Walid", "Caissier", "23100100", "Cashier");
            // The new user holds the permission through the Cashier role.
            Assert.Contains(permission.Id, PermissionsOf(userId));

            using (var scope = _factory.Services.CreateScope())
            {
                var user = Service<IUsersService>(scope).GetById(userId);
                Assert.Equal(new[] { "Cashier" }, Service<IRolesService>(scope).GetUserRoles(user));
                // Leaving the role takes the role's permission away, as the check after this scope
                // confirms.
                Service<IRolesService>(scope).ExcludeUserOfRole(user, "Cashier");
                Assert.Empty(Service<IRolesService>(scope).GetUserRoles(user));
            }
            Assert.DoesNotContain(permission.Id, PermissionsOf(userId));

            var deniedId = CreateUser("Walid", "Refuse", "23100101", "Cashier");
            using (var scope = _factory.Services.CreateScope())
            {
                // A denial recorded before leaving the role doesn't stop the exclusion.
                Service<IUsersService>(scope).DenyUserPermission(deniedId, permission.Id);
                var user = Service<IUsersService>(scope).GetById(deniedId);
                Service<IRolesService>(scope).ExcludeUserOfRole(user, "Cashier");
                Assert.Empty(Service<IRolesService>(scope).GetUserRoles(user));
            }

            using (var scope = _factory.Services.CreateScope())
            {
                // Renaming keeps the role Id; Wait blocks until the rename is saved, and only the
                // new name shows in GetRoles.
                Service<IRolesService>(scope).UpdateRole(new IdentityRole { Id = RoleId("Cashier"), Name = "Caissier" }).Wait();
                var names = Service<IRolesService>(scope).GetRoles().Select(r => r.Name).ToList();
                Assert.Contains("Caissier", names);
                Assert.DoesNotContain("Cashier", names);
            }
        }

        [Fact]
        public void APermissionForAllGoesToEveryUserAndListedRole()
        {
            // This user exists before the permission does, so the all-users flag has to reach
            // existing users.
            var userId = CreateUser("Mona", "Toutes", "23200200");
            Permission permission;
            using (var scope = _factory.Services.CreateScope())
            {
                // Created with true and no roles, so every user gets the permission, the seeded
                // SuperAdmin included.
                permission = Service<IPermissionsService>(scope).Create(new Permission { Code = "see-all", Group = (PermissionGroup)2 }, true, new IdentityRole[0]).Result;
            }

            Assert.Contains(permission.Id, PermissionsOf(userId));
            Assert.Contains(permission.Id, PermissionsOf(SuperAdminId()));
            using (var scope = _factory.Services.CreateScope())
            {
                // The Admin role lists the permission under group 2, while the SuperAdmin role's
                // grouped list is empty, so the SuperAdmin's copy doesn't come through its role.
                var adminPermissions = Service<IPermissionsService>(scope).GetByRoleGrouped(RoleId("Admin"));
                Assert.Contains(adminPermissions[(PermissionGroup)2], p => p.Id == permission.Id);
                Assert.Empty(Service<IPermissionsService>(scope).GetByRoleGrouped(RoleId("SuperAdmin")));
            }
        }

        [Fact]
        public void APermissionForRolesGoesToTheirUsersAndTheSuperAdmins()
        {
            // One user is in Admin and one is in no role; Presser is added to the Admin user
            // below.
            var adminId = CreateUser("Fares", "Roles", "23300300", "Admin");
            var plainId = CreateUser("Yosr", "Roles", "23300301");
            Permission permission;
            using (var scope = _factory.Services.CreateScope())
            {
                Service<IRolesService>(scope).CreateRole("Presser");
                Service<IRolesService>(scope).AddUserToRole(Service<IUsersService>(scope).GetById(adminId), "Presser");
            }
            using (var scope = _factory.Services.CreateScope())
            {
                var admin = Service<RoleManager<IdentityRole>>(scope).FindByNameAsync("Admin").Result;
                var presser = Service<RoleManager<IdentityRole>>(scope).FindByNameAsync("Presser").Result;
                // Created with false and two roles, so users of those roles and the SuperAdmin get
                // it, but the user in no role does not.
                permission = Service<IPermissionsService>(scope).Create(new Permission { Code = "edit-site", Group = (PermissionGroup)3 }, false, new[] { admin, presser }).Result;
            }

            Assert.Contains(permission.Id, PermissionsOf(adminId));
            Assert.Contains(permission.Id, PermissionsOf(SuperAdminId()));
            Assert.DoesNotContain(permission.Id, PermissionsOf(plainId));
            using var check = _factory.Services.CreateScope();
            // The Admin role's group 3 entry lists the new permission.
            Assert.Contains(Service<IPermissionsService>(check).GetByRoleGrouped(RoleId("Admin"))[(PermissionGroup)3], p => p.Id == permission.Id);
        }

        [Fact]
        public void PermissionsAreListedGroupedAndByUserGroup()
        {
            var userId = CreateUser("Hela", "Groupes", "23400400");
            Permission first, second;
            using (var scope = _factory.Services.CreateScope())
            {
                var service = Service<IPermissionsService>(scope);
                // Groups 4 and 5 each hold one permission from this test only, so each grouped
                // list below has exactly one code.
                first = service.Create(new Permission { Code = "g4-a", Group = (PermissionGroup)4 }, false, new IdentityRole[0]).Result;
                second = service.Create(new Permission { Code = "g5-a", Group = (PermissionGroup)5 }, false, new IdentityRole[0]).Result;
            }
            using (var scope = _factory.Services.CreateScope())
            {
                // Direct grants, with no role involved.
                Service<IUsersService>(scope).GrantUserPermission(userId, first.Id);
                Service<IUsersService>(scope).GrantUserPermission(userId, second.Id);
                var service = Service<IPermissionsService>(scope);
                Assert.Contains(service.GetAll(), p => p.Code == "g4-a");
                var grouped = service.GetAllGrouped();
                Assert.Equal(new[] { "g4-a" }, grouped[(PermissionGroup)4].Select(p => p.Code));
                Assert.Equal(new[] { "g5-a" }, grouped[(PermissionGroup)5].Select(p => p.Code));
            }

            // Sorting makes the comparison independent of the order the service returns, and a
            // group filter of 5 leaves only the second permission.
            Assert.Equal(new[] { first.Id, second.Id }, PermissionsOf(userId).OrderBy(id => id));
            Assert.Equal(new[] { second.Id }, PermissionsOf(userId, (PermissionGroup)5));
        }

        [Fact]
        public void RolePermissionsAndGroupsAreAddedAndRemovedWithTheirUsers()
        {
            using (var scope = _factory.Services.CreateScope())
            {
                Service<IRolesService>(scope).CreateRole("Weigher");
            }
            // Weigher is created in its own scope before the user joins it.
            var userId = CreateUser("Badr", "Pesee", "23500500", "Weigher");
            var roleId = RoleId("Weigher");
            Permission single, grouped1, grouped2;
            using (var scope = _factory.Services.CreateScope())
            {
                var service = Service<IPermissionsService>(scope);
                single = service.Create(new Permission { Code = "weigh", Group = (PermissionGroup)6 }, false, new IdentityRole[0]).Result;
                grouped1 = service.Create(new Permission { Code = "g7-a", Group = (PermissionGroup)7 }, false, new IdentityRole[0]).Result;
                grouped2 = service.Create(new Permission { Code = "g7-b", Group = (PermissionGroup)7 }, false, new IdentityRole[0]).Result;
                // At first only the single permission is linked to Weigher; the two group 7
                // permissions come later through the group link.
                service.AddRolePermission(single.Id, roleId);
            }
            Assert.Equal(new[] { single.Id }, PermissionsOf(userId));
            var deniedId = CreateUser("Badr", "Refuse", "23500501", "Weigher");

            using (var scope = _factory.Services.CreateScope())
            {
                // A second Weigher user denies the permission before the role link is removed, and
                // the removal must not throw with that denial in place.
                Service<IUsersService>(scope).DenyUserPermission(deniedId, single.Id);
                Service<IPermissionsService>(scope).RemoveRolePermission(single.Id, roleId);
            }
            Assert.Empty(PermissionsOf(userId));

            using (var scope = _factory.Services.CreateScope())
            {
                // Linking group 7 gives the role every permission in that group, both of them
                // here.
                Service<IPermissionsService>(scope).AddPermissionGroupToRole(roleId, (PermissionGroup)7);
            }
            Assert.Equal(new[] { grouped1.Id, grouped2.Id }, PermissionsOf(userId).OrderBy(id => id));
            using (var scope = _factory.Services.CreateScope())
            {
                Assert.Equal(2, Service<IPermissionsService>(scope).GetByRoleGrouped(roleId)[(PermissionGroup)7].Count);
                // Removing the group link takes both permissions away again.
                Service<IPermissionsService>(scope).RemovePermissionGroupToRole(roleId, (PermissionGroup)7);
            }
            Assert.Empty(PermissionsOf(userId));

            using (var scope = _factory.Services.CreateScope())
            {
                // Delete returns the removed permission, after which GetAll no longer lists it.
                Assert.Equal("weigh", Service<IPermissionsService>(scope).Delete(single.Id).Code);
                Assert.DoesNotContain(Service<IPermissionsService>(scope).GetAll(), p => p.Id == single.Id);
            }
        }

        [Fact]
        public void UsersAreDeletedAndChangeTheirPassword()
        {
            var userId = CreateUser("Zied", "Passe", "23600600");
            using (var scope = _factory.Services.CreateScope())
            {
                var service = Service<IUsersService>(scope);
                // The old password must match: a wrong one fails, while the phone number given at
                // creation succeeds.
                Assert.False(service.UpdatePassword(userId, "wrong", "nouveau1").Result.Succeeded);
                Assert.True(service.UpdatePassword(userId, "23600600", "nouveau1").Result.Succeeded);
            }
            using (var scope = _factory.Services.CreateScope())
            {
                var service = Service<IUsersService>(scope);
                // The login name is the first and last names joined by a dot; after the change,
                // only the new password logs in.
                Assert.Null(service.Authenticate("zied.passe", "23600600"));
                Assert.NotNull(service.Authenticate("zied.passe", "nouveau1"));

                // Delete removes the user, and a second Delete of the same Id throws
                // InvalidOperationException.
                service.Delete(userId);
                Assert.Null(service.GetById(userId));
                Assert.Throws<InvalidOperationException>(() => service.Delete(userId));
            }
        }

        [Fact]
        public void TheLastRefreshTokenIsUnusedAndUnexpired()
        {
            var userId = CreateUser("Rania", "Jeton", "23700700");
            using var scope = _factory.Services.CreateScope();
            var service = Service<IUsersService>(scope);

            // The first token for the phone connection expires a day from now, so the lookup
            // returns it, matched by the Id that saving gave it.
            var first = new RefreshToken { UserId = userId, ConnectionId = "phone", ExpirationDate = DateTime.Now.AddDays(1) };
            service.SaveRefreshToken(first, null);
            Assert.Equal(first.Id, service.GetLastRefreshToken(userId, "phone").Id);

            var second = new RefreshToken { UserId = userId, ConnectionId = "phone", ExpirationDate = DateTime.Now.AddDays(1) };
            // Saving with the old token marks that same instance as Used, and the lookup moves on
            // to the new token.
            service.SaveRefreshToken(second, first);
            Assert.True(first.Used);
            Assert.Equal(second.Id, service.GetLastRefreshToken(userId, "phone").Id);

            // A token for another connection that expired a day ago is never returned, so the
            // lookup gives null.
            service.SaveRefreshToken(new RefreshToken { UserId = userId, ConnectionId = "desk", ExpirationDate = DateTime.Now.AddDays(-1) }, null);
            Assert.Null(service.GetLastRefreshToken(userId, "desk"));
        }
    }
}
