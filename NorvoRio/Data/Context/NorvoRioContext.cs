/*
 * Database for ChargementOlive, Fournisseur_Olive and LotOliveHuile rows, in SQLite at the
 * NorvoRioConnection string, which the context reads from configuration itself.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using NorvoRio.Domain.Models;

namespace NorvoRio.Data.Context
{
    public class NorvoRioContext : DbContext
    {
        public DbSet<ChargementOlive> ChargementOlives { get; set; }
        public DbSet<Fournisseur_Olive> Fournisseur_Olives { get; set; }
        public DbSet<LotOliveHuile> LotOliveHuiles { get; set; }

        public IConfiguration Configuration { get; }
        public NorvoRioContext(IConfiguration configuration)
        {
            Configuration = configuration;
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Keys are set by hand because none of these key names fits EF's convention of Id or
            // the type name plus Id; without them, EF would reject each entity as having no key.
            modelBuilder.Entity<ChargementOlive>().HasKey(co => co.IdChargementOlive);
            modelBuilder.Entity<Fournisseur_Olive>().HasKey(fo => fo.id_fournisseur_olive);
            modelBuilder.Entity<LotOliveHuile>().HasKey(l => l.IdLotOliveHuile);
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(Configuration.GetConnectionString("NorvoRioConnection"));
        }
    }
}
