/*
 * Identity's EF context for User, with roles and the other Identity tables from the base class,
 * plus permissions, user and role permission links, and refresh tokens, all in SQLite at the
 * AuthConnection string.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using OilMill_CashBox_Backend.Auth.Domain.Models;

namespace OilMill_CashBox_Backend.Auth.Data.Contexts
{
    public class AuthContext : IdentityDbContext<User>
    {
        public DbSet<Permission> Permissions { get; set; }
        public DbSet<UserPermissions> UserPermissions { get; set; }
        public DbSet<PermissionsRoles> PermissionsRoles { get; set; }
        public DbSet<RefreshToken> RefreshTokens { get; set; }

        public IConfiguration Configuration { get; }
        public AuthContext(IConfiguration configuration)
        {
            Configuration = configuration;
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The base call maps the Identity tables first; the keys below only add to that model.
            base.OnModelCreating(modelBuilder);

            // With composite keys, each user-permission pair and each permission-role pair can be
            // stored only once.
            modelBuilder.Entity<UserPermissions>().HasKey(up => new { up.UserId, up.PermissionId });
            modelBuilder.Entity<PermissionsRoles>().HasKey(pr => new { pr.PermissionId, pr.RoleId });
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(Configuration.GetConnectionString("AuthConnection"));
        }
    }
}
