/*
 * Sites database: sites with their configs, employees, working hours, department heads and
 * departments, in SQLite at the SitesConnection string. Every query is untracked, so SaveChanges
 * doesn't write a loaded entity changed in memory until it is attached or passed to Update.
 * Loading the same row twice also gives two separate objects.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using OilMill_CashBox_Backend.Sites.Domain.Models;

namespace OilMill_CashBox_Backend.Sites.Data.Context
{
    public class SitesContext : DbContext
    {
        public DbSet<Site> Sites { get; set; }
        public DbSet<SiteConfig> SiteConfigs { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<WorkingHours> WorkingHours { get; set; }
        public DbSet<DepartmentHead> DepartmentHead { get; set; }
        public DbSet<Department> Departments { get; set; }

        public IConfiguration Configuration { get; }
        public SitesContext(IConfiguration configuration)
        {
            Configuration = configuration;
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Reads are not tracked, so a controller's ownership check leaves Update free to attach the sent entity.
            optionsBuilder.UseSqlite(Configuration.GetConnectionString("SitesConnection"))
                .UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
        }
    }
}
