/*
 * Starts the backend in memory for tests. Each database connection string points to its own SQLite
 * file, and the upload path points to a subfolder, all inside a fresh temporary folder that
 * disposal deletes. The login helpers post credentials to the auth route, read the token from the
 * JSON reply and set it as a bearer header on a new client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;

namespace Backend.Tests
{
    /// <summary>
    /// The program as it starts, with its SQLite files and uploads in a folder of its own.
    /// </summary>
    public class BackendFactory : WebApplicationFactory<Program>
    {
        // The first SuperAdmin of appsettings.json: username firstname.lastname, password the phone.
        public const string SuperAdmin = "super.admin";
        public const string SuperAdminPassword = "21600000000";

        /// <summary>
        /// The Guid in "N" form gives each factory instance its own folder, so two fixtures do not
        /// share database files.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // SQLite creates a missing database file but not its folder, so the folder must exist
            // before the host opens a connection.
            Directory.CreateDirectory(Folder);
            // These keys are added as a later configuration source, so they take precedence over
            // the same keys in appsettings.json.
            builder.ConfigureAppConfiguration((context, config) => config.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:AuthConnection"] = "Data Source=" + Path.Combine(Folder, "auth.db"),
                ["ConnectionStrings:SitesConnection"] = "Data Source=" + Path.Combine(Folder, "sites.db"),
                ["ConnectionStrings:DBConnection"] = "Data Source=" + Path.Combine(Folder, "cashboxs.db"),
                ["ConnectionStrings:NorvoRioConnection"] = "Data Source=" + Path.Combine(Folder, "norvorio.db"),
                ["ConnectionStrings:GatewayConnection"] = "Data Source=" + Path.Combine(Folder, "gateway.db"),
                ["UploadPath"] = Path.Combine(Folder, "uploads")
            }));
        }

        protected override void Dispose(bool disposing)
        {
            // The host is stopped first so that it no longer holds the files when the folder is
            // deleted.
            base.Dispose(disposing);
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }

        public async Task<HttpResponseMessage> Login(string username, string password)
        {
            return await CreateClient().PostAsJsonAsync("/auth/api/auth/login", new { username, password });
        }

        public async Task<string> Token(string username, string password)
        {
            var response = await Login(username, password);
            // A refused login throws here, so the test fails at sign-in rather than on a later
            // unauthorized call.
            response.EnsureSuccessStatusCode();
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("token").GetString();
        }

        public async Task<HttpClient> SignedIn(string username = SuperAdmin, string password = SuperAdminPassword)
        {
            var client = CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await Token(username, password));
            return client;
        }
    }
}
