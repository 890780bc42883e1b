using Api.Horizon.Domain.Aggregates;
using Microsoft.EntityFrameworkCore;

namespace HorizonApplication.Data
{
    /// <summary>
    /// SQLite database of the guarantees. Its file is Horizon.db beside the program, or the path in
    /// the HORIZON_DB_PATH environment variable; the schema is created on first use.
    /// </summary>
    public class HorizonDBContext : DbContext
    {
        public DbSet<Guarantee> Guarantees { get; set; } = null!;

        public HorizonDBContext()
        {
            Database.EnsureCreated();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            var path = Environment.GetEnvironmentVariable("HORIZON_DB_PATH")
                       ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Horizon.db");
            optionsBuilder.UseSqlite("Data Source=" + path);
        }
    }
}
