/*
 * Request-log database holding RequestLog rows in SQLite at the GatewayConnection string. The
 * context reads that string from configuration itself, so it needs no options when it is
 * registered.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace OilMill_CashBox_Backend.Gateway.Logging
{
    public class GatewayContext : DbContext
    {
        public DbSet<RequestLog> RequestLogs { get; set; }

        public IConfiguration Configuration { get; }
        public GatewayContext(IConfiguration configuration)
        {
            Configuration = configuration;
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(Configuration.GetConnectionString("GatewayConnection"));
        }
    }
}
