/*
 * Tests the Sites part of the backend through BackendFactory, mostly over HTTP. Requests come from
 * a super admin or from the admin account that creating a site produces, and some tests resolve
 * services and request handlers from a scope instead. Helpers build the multipart form for a site
 * and create one, returning its id. Json requires a 200 before parsing the body. Each test creates
 * its own site with its own admin phone, so tests sharing the fixture keep their data apart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using OilMill_CashBox_Backend.Core.Bus;
using OilMill_CashBox_Backend.Sites.Application.Interfaces;
using OilMill_CashBox_Backend.Sites.Domain.Models;
using OilMill_CashBox_Backend.Sites.Domain.Requests;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The Sites API over HTTP and its services and request handlers as the program registers them.
    /// </summary>
    public class SitesTests : IClassFixture<BackendFactory>
    {
        private readonly BackendFactory _factory;

        public SitesTests(BackendFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Every body read goes through here, so an unexpected status fails at this assertion
        /// rather than as a JSON parse error.
        /// </summary>
        private static async Task<JsonElement> Json(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }

        /// <summary>
        /// The field names follow form binding: SiteConfigs[0].Code and SiteConfigs[0].Value fill
        /// the first item of the config list. The admin email is built from the first name.
        /// </summary>
        private static MultipartFormDataContent SiteForm(string name, string adminFirstname, string adminLastname, string adminPhone, bool withLogo, string configCode)
        {
            var form = new MultipartFormDataContent
            {
                { new StringContent(name), "Name" },
                { new StringContent(adminFirstname), "Firstname" },
                { new StringContent(adminLastname), "Lastname" },
                { new StringContent(adminFirstname + "@mill.tn"), "Email" },
                { new StringContent(adminPhone), "AdminPhone" },
                { new StringContent(configCode), "SiteConfigs[0].Code" },
                { new StringContent("on"), "SiteConfigs[0].Value" }
            };
            if (withLogo)
            {
                // Sends a four-byte file under the Logo field with a .png name. The saved logo
                // name is expected to keep that extension.
                form.Add(new ByteArrayContent(new byte[] { 137, 80, 78, 71 }), "Logo", "logo.png");
            }
            return form;
        }

        private async Task<int> CreateSite(string name, string adminFirstname, string adminLastname, string adminPhone)
        {
            var superAdmin = await _factory.SignedIn();
            // Sites made here have no logo and one config, print, which later tests read back.
            return (await Json(await superAdmin.PostAsync("/sites/api/sites", SiteForm(name, adminFirstname, adminLastname, adminPhone, false, "print"))))
                .GetProperty("id").GetInt32();
        }

        [Fact]
        public async Task ASuperAdminCreatesASiteWithItsLogoAndItsAdmin()
        {
            var superAdmin = await _factory.SignedIn();
            var site = await Json(await superAdmin.PostAsync("/sites/api/sites", SiteForm("Sfax", "Mehdi", "Sitesfax", "24100100", true, "print")));

            var logo = site.GetProperty("logo").GetString();
            Assert.EndsWith(".png", logo);
            // The file is stored under the factory's Folder in uploads, under the name the API
            // returns.
            Assert.True(File.Exists(Path.Combine(_factory.Folder, "uploads", logo)));
            var stored = await Json(await superAdmin.GetAsync("/sites/api/sites/" + site.GetProperty("id").GetInt32()));
            Assert.Equal(logo, stored.GetProperty("logo").GetString());
            Assert.Equal("print", stored.GetProperty("siteConfigs")[0].GetProperty("code").GetString());

            // Creating the site also made an admin account. It signs in with the lower-cased first
            // and last name joined by a dot, and with the admin phone as the second argument.
            var admin = await _factory.SignedIn("mehdi.sitesfax", "24100100");
            var info = await Json(await admin.GetAsync("/auth/api/users/userinfo"));
            Assert.Equal(site.GetProperty("id").GetInt32(), info.GetProperty("siteId").GetInt32());
            Assert.Equal("Sfax", info.GetProperty("site").GetString());
            Assert.Equal("Admin", info.GetProperty("roles")[0].GetString());

            // Only a super admin may create sites; the site admin gets 403.
            var refused = await admin.PostAsync("/sites/api/sites", SiteForm("Other", "A", "B", "24100101", false, "x"));
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
        }

        [Fact]
        public async Task UpdateSiteStoresItsFieldsKeepsItsLogosAndReplacesItsConfigs()
        {
            var superAdmin = await _factory.SignedIn();
            var id = (await Json(await superAdmin.PostAsync("/sites/api/sites", SiteForm("Mahdia", "Olfa", "Sitemahdia", "24200200", true, "print")))).GetProperty("id").GetInt32();
            var logo = (await Json(await superAdmin.GetAsync("/sites/api/sites/" + id))).GetProperty("logo").GetString();

            // The update form sends a name and one new config, but no logo and no admin fields.
            var update = new MultipartFormDataContent
            {
                { new StringContent("Mahdia Nord"), "Name" },
                { new StringContent("currency"), "SiteConfigs[0].Code" },
                { new StringContent("TND"), "SiteConfigs[0].Value" }
            };
            Assert.Equal(HttpStatusCode.OK, (await superAdmin.PutAsync("/sites/api/sites/" + id, update)).StatusCode);

            var stored = await Json(await superAdmin.GetAsync("/sites/api/sites/" + id));
            Assert.Equal("Mahdia Nord", stored.GetProperty("name").GetString());
            // Without a new logo the stored one is kept. The configs are replaced as a whole:
            // print is gone and only currency remains.
            Assert.Equal(logo, stored.GetProperty("logo").GetString());
            var configs = stored.GetProperty("siteConfigs").EnumerateArray().ToList();
            Assert.Single(configs);
            Assert.Equal("currency", configs[0].GetProperty("code").GetString());
        }

        [Fact]
        public async Task SitesAreListedGivenToTheirUsersAndReadById()
        {
            var id = await CreateSite("Monastir", "Aziz", "Sitemonastir", "24300300");
            // The site list answers an anonymous client with 200.
            var anonymous = await Json(await _factory.CreateClient().GetAsync("/sites/api/sites"));
            Assert.Contains(anonymous.EnumerateArray(), s => s.GetProperty("id").GetInt32() == id && s.GetProperty("name").GetString() == "Monastir");

            var admin = await _factory.SignedIn("aziz.sitemonastir", "24300300");
            Assert.Equal("Monastir", (await Json(await admin.GetAsync("/sites/api/sites/my"))).GetProperty("name").GetString());
            Assert.Equal("Monastir", (await Json(await admin.GetAsync("/sites/api/sites/" + id))).GetProperty("name").GetString());
            // A site id other than the admin's own gets 403 for a site admin.
            Assert.Equal(HttpStatusCode.Forbidden, (await admin.GetAsync("/sites/api/sites/" + (id + 1))).StatusCode);

            var superAdmin = await _factory.SignedIn();
            // A super admin reads any site by id.
            Assert.Equal("Monastir", (await Json(await superAdmin.GetAsync("/sites/api/sites/" + id))).GetProperty("name").GetString());
        }

        [Fact]
        public async Task EmployeesLiveInTheCallersSite()
        {
            await CreateSite("Nabeul", "Asma", "Sitenabeul", "24400400");
            await CreateSite("Bizerte", "Chokri", "Sitebizerte", "24400401");
            var admin = await _factory.SignedIn("asma.sitenabeul", "24400400");
            var other = await _factory.SignedIn("chokri.sitebizerte", "24400401");

            // The posted siteId of 999 is ignored and the employee is placed in the caller's site.
            var employee = await Json(await admin.PostAsJsonAsync("/sites/api/employees", new { name = "Taher", siteId = 999 }));
            var id = employee.GetProperty("id").GetInt32();
            Assert.NotEqual(999, employee.GetProperty("siteId").GetInt32());
            Assert.Equal("Taher", (await Json(await admin.GetAsync("/sites/api/employees/" + id))).GetProperty("name").GetString());

            Assert.Equal(HttpStatusCode.OK, (await admin.PutAsJsonAsync("/sites/api/employees/" + id, new { id, name = "Taher B." })).StatusCode);
            var list = await Json(await admin.GetAsync("/sites/api/employees"));
            Assert.Equal("Taher B.", Assert.Single(list.EnumerateArray()).GetProperty("name").GetString());

            // The other site's admin cannot see this employee: the list is empty, and reading,
            // updating or deleting by id gives 404.
            Assert.Empty((await Json(await other.GetAsync("/sites/api/employees"))).EnumerateArray());
            Assert.Equal(HttpStatusCode.NotFound, (await other.GetAsync("/sites/api/employees/" + id)).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await other.PutAsJsonAsync("/sites/api/employees/" + id, new { id, name = "X" })).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await other.DeleteAsync("/sites/api/employees/" + id)).StatusCode);

            // The owning admin can delete, after which the id gives 404.
            Assert.Equal(HttpStatusCode.OK, (await admin.DeleteAsync("/sites/api/employees/" + id)).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync("/sites/api/employees/" + id)).StatusCode);
        }

        [Fact]
        public async Task WorkingHoursRefuseOverlapsAndASecondRamadanAndGiveTheHoursOfADate()
        {
            await CreateSite("Kairouan", "Sarra", "Sitekairouan", "24500500");
            var admin = await _factory.SignedIn("sarra.sitekairouan", "24500500");
            // Month 9 of the Hijri calendar is Ramadan, so ramadanDay is the tenth of Ramadan 1448
            // in HijriCalendar's tabular reckoning.
            var hijri = new HijriCalendar();
            var ramadanDay = hijri.ToDateTime(1448, 9, 10, 0, 0, 0, 0);

            // Creates an ordinary period from 2026-05-01 to 2026-06-30, with 9 hours on weekdays
            // and 5 at the weekend.
            var id = (await Json(await admin.PostAsJsonAsync("/sites/api/workingHours", new { startDate = "2026-05-01", endDate = "2026-06-30", nbrHours = 9, nbrHours_WE = 5 }))).GetProperty("id").GetInt32();
            // Creates a Ramadan period running from the first to the 29th of that month, with 6
            // hours on weekdays and 4 at the weekend.
            await Json(await admin.PostAsJsonAsync("/sites/api/workingHours", new { startDate = ramadanDay.AddDays(-9), endDate = ramadanDay.AddDays(19), isRamadan = true, nbrHours = 6, nbrHours_WE = 4 }));

            // 15 June to 15 July overlaps the first period, so it is refused with 400 and the code
            // PeriodOverlaps.
            var overlap = await admin.PostAsJsonAsync("/sites/api/workingHours", new { startDate = "2026-06-15", endDate = "2026-07-15", nbrHours = 7 });
            Assert.Equal(HttpStatusCode.BadRequest, overlap.StatusCode);
            Assert.Contains("PeriodOverlaps", await overlap.Content.ReadAsStringAsync());
            // This 2030 period overlaps nothing, yet it is refused with RamadanPeriodExists
            // because a Ramadan period already exists.
            var ramadan = await admin.PostAsJsonAsync("/sites/api/workingHours", new { startDate = "2030-01-01", endDate = "2030-01-30", isRamadan = true, nbrHours = 7 });
            Assert.Contains("RamadanPeriodExists", await ramadan.Content.ReadAsStringAsync());
            Assert.Equal(2, (await Json(await admin.GetAsync("/sites/api/workingHours"))).GetArrayLength());

            // Reads the hours for a date given as yyyy-MM-dd with a time-zone offset of zero.
            Func<string, Task<double>> hours = async date => (await Json(await admin.GetAsync("/sites/api/workingHours/GetHoursByDate?workDate=" + date + "&timezoneOffset=0"))).GetDouble();
            // 2026-05-04 is a Monday inside the first period (9) and 2026-05-09 a Saturday (5).
            // 2026-08-03 is a Monday outside every period, which gets 8.
            Assert.Equal(9, await hours("2026-05-04"));
            Assert.Equal(5, await hours("2026-05-09"));
            Assert.Equal(8, await hours("2026-08-03"));
            // The first Tuesday from the tenth of Ramadan on is a weekday inside the Ramadan
            // period, so it gets 6.
            var ramadanWeekday = Enumerable.Range(0, 7).Select(d => ramadanDay.AddDays(d)).First(d => d.DayOfWeek == DayOfWeek.Tuesday);
            Assert.Equal(6, await hours(ramadanWeekday.ToString("yyyy-MM-dd")));

            // Stretching the first period to ramadanDay would overlap the Ramadan period, so the
            // update is refused and nbrHours stays 9.
            var refused = await admin.PutAsJsonAsync("/sites/api/workingHours/" + id, new { id, startDate = "2026-05-01", endDate = ramadanDay, nbrHours = 1 });
            Assert.Contains("PeriodOverlaps", await refused.Content.ReadAsStringAsync());
            Assert.Equal(9, (await Json(await admin.GetAsync("/sites/api/workingHours/" + id))).GetProperty("nbrHours").GetDouble());
            // Keeping its own dates is accepted, so a period is not checked against itself.
            Assert.Equal(HttpStatusCode.OK, (await admin.PutAsJsonAsync("/sites/api/workingHours/" + id, new { id, startDate = "2026-05-01", endDate = "2026-06-30", nbrHours = 10, nbrHours_WE = 5 })).StatusCode);
            Assert.Equal(10, (await Json(await admin.GetAsync("/sites/api/workingHours/" + id))).GetProperty("nbrHours").GetDouble());

            Assert.Equal(HttpStatusCode.OK, (await admin.DeleteAsync("/sites/api/workingHours/" + id)).StatusCode);
            // With the period deleted, the Monday falls back to 8 hours.
            Assert.Equal(8, await hours("2026-05-04"));
        }

        [Fact]
        public async Task DepartmentsAndTheirHeads()
        {
            var siteId = await CreateSite("Tozeur", "Hamza", "Sitetozeur", "24600600");
            // Three scopes are used so that each stage reads what the previous one saved rather
            // than what its own context still tracks.
            using (var scope = _factory.Services.CreateScope())
            {
                var heads = scope.ServiceProvider.GetRequiredService<IDepartmentHeadsService>();
                var departments = scope.ServiceProvider.GetRequiredService<IDepartmentsService>();
                var head = heads.Create(new DepartmentHead { Name = "Slim" });
                var department = departments.Create(new Department { Name = "Extraction", SiteId = siteId, DepartmentHeadId = head.Id });
                Assert.Contains(heads.Get(), h => h.Id == head.Id);
                // Get(siteId) returns the site's departments with DepartmentHead loaded.
                Assert.Equal("Slim", Assert.Single(departments.Get(siteId)).DepartmentHead.Name);
                Assert.Equal("Extraction", departments.GetById(department.Id).Name);
                Assert.Contains(departments.GetAll(), d => d.Id == department.Id);
            }
            using (var scope = _factory.Services.CreateScope())
            {
                var heads = scope.ServiceProvider.GetRequiredService<IDepartmentHeadsService>();
                var departments = scope.ServiceProvider.GetRequiredService<IDepartmentsService>();
                var department = departments.Get(siteId).Single();
                // Updates pass new objects that carry only the id and the fields to store.
                heads.Update(new DepartmentHead { Id = department.DepartmentHeadId, Name = "Slim K." });
                departments.Update(new Department { Id = department.Id, Name = "Stockage", SiteId = siteId, DepartmentHeadId = department.DepartmentHeadId });
            }
            using (var scope = _factory.Services.CreateScope())
            {
                var heads = scope.ServiceProvider.GetRequiredService<IDepartmentHeadsService>();
                var departments = scope.ServiceProvider.GetRequiredService<IDepartmentsService>();
                var department = departments.Get(siteId).Single();
                Assert.Equal("Stockage", department.Name);
                Assert.Equal("Slim K.", department.DepartmentHead.Name);
                // Delete returns true for an existing department and false once it is gone.
                Assert.True(departments.Delete(department.Id));
                Assert.False(departments.Delete(department.Id));
                // The head is deleted after its department, and then neither is listed.
                Assert.True(heads.Delete(department.DepartmentHeadId));
                Assert.Empty(departments.Get(siteId));
                Assert.DoesNotContain(heads.Get(), h => h.Id == department.DepartmentHeadId);
            }
        }

        [Fact]
        public async Task RequestHandlersGiveOneSiteOrEverySiteByIdAndName()
        {
            var siteId = await CreateSite("Gafsa", "Nizar", "Sitegafsa", "24700700");
            using var scope = _factory.Services.CreateScope();

            // Handle's result is cast to the task type this handler produces; any other type would
            // throw InvalidCastException here.
            var site = await (Task<Site>)scope.ServiceProvider.GetRequiredService<IRequestHandler<GetSiteRequest>>().Handle(new GetSiteRequest { SiteId = siteId });
            Assert.Equal("Gafsa", site.Name);
            // The single-site request loads the configs, here the print config from CreateSite.
            Assert.Equal("print", Assert.Single(site.SiteConfigs).Code);

            var sites = await (Task<List<Site>>)scope.ServiceProvider.GetRequiredService<IRequestHandler<GetSitesRequest>>().Handle(new GetSitesRequest());
            var gafsa = Assert.Single(sites, s => s.Id == siteId);
            Assert.Equal("Gafsa", gafsa.Name);
            // The all-sites request leaves SiteConfigs null.
            Assert.Null(gafsa.SiteConfigs);
        }
    }
}
