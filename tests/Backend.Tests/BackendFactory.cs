using System;
using System.Collections.Generic;
using System.IO;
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
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            Directory.CreateDirectory(Folder);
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
    }
}
