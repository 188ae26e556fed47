/*
 * Runs the whole backend over HTTP through BackendFactory and checks the RequestLog rows that the
 * gateway stores in GatewayContext. A super admin creates a site. That site's admin then sends
 * reads, changes, a failed login and a request with a bad bearer token. The test reads the rows in
 * Id order and pins down which requests produce a row and what each row records. It ends with 40
 * concurrent posts to check that no row is lost.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using OilMill_CashBox_Backend.Gateway.Logging;
using Xunit;

namespace Backend.Tests
{
    public class GatewayTests : IClassFixture<BackendFactory>
    {
        private readonly BackendFactory _factory;

        public GatewayTests(BackendFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Polls the log table up to 50 times, 20 ms apart (about a second in all), and stops once
        /// it holds atLeast rows. If time runs out it returns the last, shorter read, so the
        /// caller's count assertion is the one that fails.
        /// </summary>
        private async Task<List<RequestLog>> Logs(int atLeast)
        {
            // The log is written once the controller has answered.
            List<RequestLog> logs = null;
            for (var i = 0; i < 50 && (logs == null || logs.Count < atLeast); i++)
            {
                await Task.Delay(20);
                using var scope = _factory.Services.CreateScope();
                logs = scope.ServiceProvider.GetRequiredService<GatewayContext>().RequestLogs.OrderBy(l => l.Id).ToList();
            }
            return logs;
        }

        [Fact]
        public async Task SignedInChangesAreLoggedWithTheirCallerAndMicroservice()
        {
            var superAdmin = await _factory.SignedIn();
            var form = new System.Net.Http.MultipartFormDataContent
            {
                { new System.Net.Http.StringContent("Siliana"), "Name" },
                { new System.Net.Http.StringContent("Dorra"), "Firstname" },
                { new System.Net.Http.StringContent("Gateway"), "Lastname" },
                { new System.Net.Http.StringContent("25100100"), "AdminPhone" }
            };
            var site = await (await superAdmin.PostAsync("/sites/api/sites", form)).Content.ReadFromJsonAsync<Dictionary<string, object>>();
            var admin = await _factory.SignedIn("dorra.gateway", "25100100");
            // At this point only the site creation is logged, with the super admin as caller. The
            // two sign-ins add no row, or Single would fail.
            var logs = await Logs(1);
            Assert.Equal("super.admin", Assert.Single(logs).User);

            // Of the seven requests below, only the employee POST, the admin PUT and the forged
            // POST add rows. The GETs and the failed login add none, as the count of 4 at the next
            // read shows.
            Assert.Equal(HttpStatusCode.OK, (await admin.GetAsync("/sites/api/employees")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await _factory.CreateClient().GetAsync("/sites/api/sites")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/sites/api/employees?source=desk", new { name = "Lotfi" })).StatusCode);
            var info = await admin.GetFromJsonAsync<Dictionary<string, object>>("/auth/api/users/userinfo");
            var id = info["id"].ToString();
            Assert.Equal(HttpStatusCode.OK, (await admin.PutAsJsonAsync("/auth/api/users/" + id + "/admin", new { id, userName = "dorra.gateway", password = "Secret25", firstname = "Dorra", lastname = "Gateway", phoneNumber = "25100100" })).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.CreateClient().PostAsJsonAsync("/auth/api/auth/login", new { username = "x", password = "y" })).StatusCode);
            var forged = _factory.CreateClient();
            forged.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "not-a-token");
            // A bearer value that is no token gets 401 but is still logged, with no user (see
            // logs[3]).
            Assert.Equal(HttpStatusCode.Unauthorized, (await forged.PostAsJsonAsync("/sites/api/employees", new { name = "Forged" })).StatusCode);

            logs = await Logs(4);
            Assert.Equal(4, logs.Count);
            // logs[0] is the site creation, so the employee POST is the second row in Id order.
            var sites = logs[1];
            Assert.Equal("Sites", sites.Microservice);
            Assert.Equal("/sites/api/employees", sites.Path);
            Assert.Equal("POST", sites.Method);
            Assert.Equal("dorra.gateway", sites.User);
            Assert.Equal(id, sites.UserId);
            // The row records the caller's site name and id, although the request body names no
            // site.
            Assert.Equal("Siliana", sites.Site);
            Assert.Equal(site["id"].ToString(), sites.SiteId.ToString());
            Assert.Contains("Lotfi", sites.Data);
            Assert.Contains("source", sites.Params);
            Assert.Contains("desk", sites.Params);

            Assert.Equal("Authentication", logs[2].Microservice);
            Assert.Equal("PUT", logs[2].Method);
            Assert.Equal("/auth/api/users/" + id + "/admin", logs[2].Path);
            Assert.Contains("Gateway", logs[2].Data);
            // The PUT body carries the password, yet the logged Data keeps the other fields
            // without it.
            Assert.DoesNotContain("Secret25", logs[2].Data);
            Assert.Null(logs[3].User);

            // Forty concurrent POSTs must each add exactly one row, taking the total from 4 to 44.
            await Task.WhenAll(Enumerable.Range(0, 40).Select(i => admin.PostAsJsonAsync("/sites/api/employees", new { name = "Clerk" + i })));
            Assert.Equal(44, (await Logs(44)).Count);
        }
    }
}
