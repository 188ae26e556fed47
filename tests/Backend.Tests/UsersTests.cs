/*
 * Drives the user-management endpoints through real HTTP clients from the shared BackendFactory
 * and checks token claims, username generation, site scoping by role, profile updates, user lists
 * and per-user permissions. Setup that is not itself under test, such as role membership and
 * permission records, goes straight to the services in a fresh DI scope. The behaviour being
 * checked goes through HTTP. All tests in the class share one factory and so one data store. For
 * that reason each test uses names, phone numbers and site ids that no other test here uses, so
 * generated usernames and exact-list checks do not collide.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using OilMill_CashBox_Backend.Auth.Application.Interfaces;
using OilMill_CashBox_Backend.Auth.Domain.Models;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The Auth API over HTTP, signed in with the program's login.
    /// </summary>
    public class UsersTests : IClassFixture<BackendFactory>
    {
        /// <summary>
        /// xUnit hands one factory instance to every test in this class through IClassFixture, so
        /// users created by one test stay visible to the others.
        /// </summary>
        private readonly BackendFactory _factory;

        public UsersTests(BackendFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Reads the whole body and returns its root element, so callers can look up properties by
        /// the camelCase names the API emits.
        /// </summary>
        private static async Task<JsonElement> Json(HttpResponseMessage response)
        {
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }

        /// <summary>
        /// Posts a new user and fails the test unless the answer is 200; the returned JSON carries
        /// id, userName, siteId and site. Site defaults to 1, "Sfax". Each call needs a fresh phone
        /// number, because it becomes the initial password, as the logins below show.
        /// </summary>
        private async Task<JsonElement> CreateUser(HttpClient client, string firstname, string lastname, string phone, int siteId = 1, string site = "Sfax")
        {
            var response = await client.PostAsJsonAsync("/auth/api/users", new { firstname, lastname, phoneNumber = phone, siteId, site });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await Json(response);
        }

        private void AddToRole(string userId, string role)
        {
            // Services come from a new scope that is disposed at the end, because they are taken
            // from the container outside any request; the role is written directly, not through an
            // endpoint.
            using var scope = _factory.Services.CreateScope();
            var user = scope.ServiceProvider.GetRequiredService<IUsersService>().GetById(userId);
            scope.ServiceProvider.GetRequiredService<IRolesService>().AddUserToRole(user, role);
        }

        private Permission CreatePermission(string code)
        {
            using var scope = _factory.Services.CreateScope();
            // Blocks on Result because the helper is synchronous; the permission is stored
            // directly so the grant tests have real ids to refer to.
            return scope.ServiceProvider.GetRequiredService<IPermissionsService>()
                .Create(new Permission { Code = code, Group = (PermissionGroup)1 }, false, new Microsoft.AspNetCore.Identity.IdentityRole[0]).Result;
        }

        private int[] PermissionsOf(string userId)
        {
            using var scope = _factory.Services.CreateScope();
            // Reads the user's permission ids straight from the service, so the checks below do
            // not depend on any list endpoint.
            return scope.ServiceProvider.GetRequiredService<IPermissionsService>().GetForUser(userId, null).Select(p => p.Id).ToArray();
        }

        [Fact]
        public async Task SignInGivesATokenWithTheClaimsAndAWrongPasswordIsRefused()
        {
            // ReadJwtToken decodes the token without validating its signature; the test only
            // inspects the claims.
            var token = new JwtSecurityTokenHandler().ReadJwtToken(await _factory.Token(BackendFactory.SuperAdmin, BackendFactory.SuperAdminPassword));

            Assert.Equal("super.admin", token.Claims.First(c => c.Type == "Username").Value);
            // The super admin's SiteId claim is "0" rather than one of the site ids used for
            // created users.
            Assert.Equal("0", token.Claims.First(c => c.Type == "SiteId").Value);
            Assert.Contains(token.Claims, c => c.Type == "Site");
            Assert.NotEmpty(token.Claims.First(c => c.Type == "UserId").Value);
            Assert.Contains(token.Claims, c => c.Type == ClaimTypes.Role && c.Value == "SuperAdmin");

            // A wrong password and an unknown username both answer 401, so the response does not
            // tell the two apart.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.Login(BackendFactory.SuperAdmin, "wrong")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.Login("nobody.here", "wrong")).StatusCode);
        }

        [Fact]
        public async Task CreateUserGeneratesTheUsernameAndKeepsAnAdminsUsersInItsSite()
        {
            var superAdmin = await _factory.SignedIn();
            var user = await CreateUser(superAdmin, "Amine", "Ben Trabelsi", "22100100", 3, "Sfax");
            // The username is the lowercased first name, a dot, then the lowercased last name with
            // its space removed: "Amine" and "Ben Trabelsi" give "amine.bentrabelsi".
            Assert.Equal("amine.bentrabelsi", user.GetProperty("userName").GetString());
            Assert.Equal(3, user.GetProperty("siteId").GetInt32());
            // The new user signs in with its phone number as password.
            Assert.Equal(HttpStatusCode.OK, (await _factory.Login("amine.bentrabelsi", "22100100")).StatusCode);
            // Eleven more users with the same names get suffixes .1 through .11, so the counter is
            // checked past one digit; phone numbers 22100111 to 22100121 keep each one distinct.
            for (var i = 1; i <= 11; i++)
            {
                Assert.Equal("amine.bentrabelsi." + i, (await CreateUser(superAdmin, "Amine", "Ben Trabelsi", "221001" + (10 + i))).GetProperty("userName").GetString());
            }
            // "Ben" alone yields "amine.ben", which is not treated as taken by the existing
            // "amine.bentrabelsi" entries; a second one becomes "amine.ben.1".
            Assert.Equal("amine.ben", (await CreateUser(superAdmin, "Amine", "Ben", "22100130")).GetProperty("userName").GetString());
            Assert.Equal("amine.ben.1", (await CreateUser(superAdmin, "Amine", "Ben", "22100131")).GetProperty("userName").GetString());

            var admin = await CreateUser(superAdmin, "Sonia", "Admin", "22100101", 7, "Gabes");
            AddToRole(admin.GetProperty("id").GetString(), "Admin");
            // Sign-in comes after AddToRole, so the admin's token is issued once the Admin role is
            // in place.
            var adminClient = await _factory.SignedIn("sonia.admin", "22100101");
            var created = await CreateUser(adminClient, "Karim", "Sfaxi", "22100102", 9, "Elsewhere");
            // The admin asked for site 9, "Elsewhere", but the user is placed in the admin's own
            // site 7, "Gabes".
            Assert.Equal(7, created.GetProperty("siteId").GetInt32());
            Assert.Equal("Gabes", created.GetProperty("site").GetString());

            var plain = await _factory.SignedIn("amine.bentrabelsi", "22100100");
            var refused = await plain.PostAsJsonAsync("/auth/api/users", new { firstname = "X", lastname = "Y", phoneNumber = "22100103" });
            // A user with no role gets 403 from the create endpoint.
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
        }

        [Fact]
        public async Task AnAdminUpdatesAUsersFieldsAndPassword()
        {
            var superAdmin = await _factory.SignedIn();
            var id = (await CreateUser(superAdmin, "Hedi", "Kefi", "22200200")).GetProperty("id").GetString();

            // The /admin variant changes username, password, email, occupation and site in one
            // call.
            var response = await superAdmin.PutAsJsonAsync("/auth/api/users/" + id + "/admin",
                new { id, userName = "hedi.k", password = "newpass1", firstname = "Hedi", lastname = "Kefi", email = "hedi@mill.tn", phoneNumber = "22200201", occupation = "Cashier", siteId = 4, site = "Tunis" });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);

            // The old username with the old password, the phone number, is now refused.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.Login("hedi.kefi", "22200200")).StatusCode);
            var hedi = await _factory.SignedIn("hedi.k", "newpass1");
            var info = await Json(await hedi.GetAsync("/auth/api/users/userinfo"));
            Assert.Equal("hedi@mill.tn", info.GetProperty("email").GetString());
            Assert.Equal("Cashier", info.GetProperty("occupation").GetString());
            Assert.Equal(4, info.GetProperty("siteId").GetInt32());

            // This admin sits at site 8, while Hedi is now at site 4.
            AddToRole((await CreateUser(superAdmin, "Hela", "Otheradmin", "22200202", 8, "Sousse")).GetProperty("id").GetString(), "Admin");
            var otherAdmin = await _factory.SignedIn("hela.otheradmin", "22200202");
            var refused = await otherAdmin.PutAsJsonAsync("/auth/api/users/" + id + "/admin", new { id, userName = "hedi.k", password = "taken1", firstname = "H", lastname = "K" });
            // The cross-site update answers 400, and the next line shows Hedi's password was left
            // unchanged.
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await _factory.Login("hedi.k", "newpass1")).StatusCode);
        }

        [Fact]
        public async Task AUserUpdatesItselfButNotAnother()
        {
            var superAdmin = await _factory.SignedIn();
            var id = (await CreateUser(superAdmin, "Nour", "Gharbi", "22300300")).GetProperty("id").GetString();
            var otherId = (await CreateUser(superAdmin, "Rim", "Gharbi", "22300301")).GetProperty("id").GetString();
            var nour = await _factory.SignedIn("nour.gharbi", "22300300");

            // The self-update body carries no userName, and the username stays as generated;
            // fullname is read back as first name, a space, then last name.
            var response = await nour.PutAsJsonAsync("/auth/api/users/" + id, new { id, firstname = "Nouri", lastname = "Gharbi", phoneNumber = "22300300", address = "Route de Tunis" });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var info = await Json(await nour.GetAsync("/auth/api/users/userinfo"));
            Assert.Equal("nour.gharbi", info.GetProperty("userName").GetString());
            Assert.Equal("Nouri Gharbi", info.GetProperty("fullname").GetString());
            Assert.Equal("Route de Tunis", info.GetProperty("address").GetString());

            // Updating another user's record answers 400 rather than 403, with "Unauthorized" in
            // the body.
            var refused = await nour.PutAsJsonAsync("/auth/api/users/" + otherId, new { id = otherId, firstname = "X", lastname = "Y" });
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Contains("Unauthorized", await refused.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task UserInfoAndGetUserGiveFullnameAndRoles()
        {
            var superAdmin = await _factory.SignedIn();
            var info = await Json(await superAdmin.GetAsync("/auth/api/users/userinfo"));
            Assert.Equal("Super Admin", info.GetProperty("fullname").GetString());
            // Roles come back as an array; each user here holds one role, so only index 0 is
            // checked.
            Assert.Equal("SuperAdmin", info.GetProperty("roles")[0].GetString());

            var id = (await CreateUser(superAdmin, "Lina", "Mejri", "22400400")).GetProperty("id").GetString();
            AddToRole(id, "Admin");
            var user = await Json(await superAdmin.GetAsync("/auth/api/users/" + id));
            Assert.Equal("Lina Mejri", user.GetProperty("fullname").GetString());
            Assert.Equal("Admin", user.GetProperty("roles")[0].GetString());

            // An unknown id answers 400 with "User not found" in the body, not 404.
            var unknown = await superAdmin.GetAsync("/auth/api/users/no-such-id");
            Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
            Assert.Contains("User not found", await unknown.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task UserListsDependOnTheCallersRoleAndLeaveItOut()
        {
            var superAdmin = await _factory.SignedIn();
            // Sites 51 and 52 appear nowhere else in this class, so the exact-list checks below
            // see only these three users.
            var adminId = (await CreateUser(superAdmin, "Omar", "Listadmin", "22500500", 51, "Beja")).GetProperty("id").GetString();
            var colleagueId = (await CreateUser(superAdmin, "Ines", "Listuser", "22500501", 51, "Beja")).GetProperty("id").GetString();
            var strangerId = (await CreateUser(superAdmin, "Ali", "Listother", "22500502", 52, "Kef")).GetProperty("id").GetString();
            AddToRole(adminId, "Admin");

            var all = (await Json(await superAdmin.GetAsync("/auth/api/users"))).EnumerateArray().Select(u => u.GetProperty("id").GetString()).ToList();
            Assert.Contains(strangerId, all);
            Assert.Contains(colleagueId, all);
            // The unfiltered list leaves out the caller itself.
            Assert.DoesNotContain((await Json(await superAdmin.GetAsync("/auth/api/users/userinfo"))).GetProperty("id").GetString(), all);

            // The site query parameter narrows the super admin's list to that one site.
            var site52 = (await Json(await superAdmin.GetAsync("/auth/api/users?site=52"))).EnumerateArray().Select(u => u.GetProperty("id").GetString()).ToList();
            Assert.Equal(new[] { strangerId }, site52);

            var admin = await _factory.SignedIn("omar.listadmin", "22500500");
            // For an admin the site parameter is ignored. The list is the admin's own site 51,
            // minus the admin, which leaves only the colleague.
            var own = (await Json(await admin.GetAsync("/auth/api/users?site=52"))).EnumerateArray().Select(u => u.GetProperty("id").GetString()).ToList();
            Assert.Equal(new[] { colleagueId }, own);
        }

        [Fact]
        public async Task PermissionsAreGrantedAllGrantedAndDenied()
        {
            var superAdmin = await _factory.SignedIn();
            var id = (await CreateUser(superAdmin, "Sami", "Permis", "22600600")).GetProperty("id").GetString();
            var read = CreatePermission("read-cash");
            var write = CreatePermission("write-cash");

            Assert.Equal(HttpStatusCode.OK, (await superAdmin.PostAsync("/auth/api/users/" + id + "/GrantPermission/" + read.Id, null)).StatusCode);
            // Granting the same permission twice still answers 200 and leaves a single entry, so
            // grants do not duplicate.
            Assert.Equal(HttpStatusCode.OK, (await superAdmin.PostAsync("/auth/api/users/" + id + "/GrantPermission/" + read.Id, null)).StatusCode);
            Assert.Equal(new[] { read.Id }, PermissionsOf(id));

            // GrantAllPermissions adds write-cash, which was never granted singly, and keeps
            // read-cash.
            Assert.Equal(HttpStatusCode.OK, (await superAdmin.PostAsync("/auth/api/users/" + id + "/GrantAllPermissions", null)).StatusCode);
            Assert.Contains(write.Id, PermissionsOf(id));
            Assert.Contains(read.Id, PermissionsOf(id));

            // Denying removes only the named permission and leaves the others in place.
            Assert.Equal(HttpStatusCode.OK, (await superAdmin.DeleteAsync("/auth/api/users/" + id + "/DenyPermission/" + read.Id)).StatusCode);
            Assert.DoesNotContain(read.Id, PermissionsOf(id));
            Assert.Contains(write.Id, PermissionsOf(id));

            AddToRole((await CreateUser(superAdmin, "Yosra", "Permadmin", "22600601", 6, "Tunis")).GetProperty("id").GetString(), "Admin");
            var otherAdmin = await _factory.SignedIn("yosra.permadmin", "22600601");
            // An admin from site 6 cannot grant to a user at site 1. The call answers 400, and the
            // denied permission is not restored.
            Assert.Equal(HttpStatusCode.BadRequest, (await otherAdmin.PostAsync("/auth/api/users/" + id + "/GrantPermission/" + read.Id, null)).StatusCode);
            Assert.DoesNotContain(read.Id, PermissionsOf(id));
        }
    }
}
