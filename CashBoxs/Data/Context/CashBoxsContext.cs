/*
 * Entity Framework Core context that maps the cash box models to tables in a SQLite database. It
 * reads the connection string named "DBConnection" from the injected configuration when the
 * context is configured. Model building adds a composite key to the link between cash boxes and
 * operation types.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;

namespace OilMill_CashBox_Backend.CashBoxs.Data.Context
{
    public class CashBoxsContext : DbContext
    {

        //LE DB SET, sirven para mapear las tablas de la bdd
        //son la representacion del modelo en la bdd de C#
        public DbSet <CashBox> CashBoxs { get; set; }
        public DbSet<OperationType> OperationTypes { get; set; }
        public DbSet<CashBoxOperationType> CashBoxOperationTypes { get; set; }
        public DbSet<Movement> Movements { get; set; }
        public DbSet<AnalyticalAssignment> AnalyticalAssignments { get; set; }
        public DbSet<Operation> Operations { get; set; }
        public DbSet<ThirdParty> ThirdPartys { get; set; }
        public DbSet<CashBoxStatus> CashBoxStatuses { get; set; }
        public DbSet<Campaign> Campaigns { get; set; }

        /// <summary>
        /// Kept only so OnConfiguring can read the connection string, and set once in the
        /// constructor.
        /// </summary>
        public IConfiguration Configuration { get; }
        public CashBoxsContext(IConfiguration configuration)
        {
            Configuration = configuration;

        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            modelBuilder.Entity<CashBoxOperationType>(cbot =>
            {
                // The key is the pair of both ids, so each cash box can be linked to a given
                // operation type only once.
                cbot.HasKey(p => new { p.CashBoxId, p.OperationTypeId });
            }); //table creation model

            }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // EF Core calls this when the context is first used, so the configuration must already
            // hold "DBConnection".
            optionsBuilder.UseSqlite(Configuration.GetConnectionString("DBConnection"));
        }





    }

}
