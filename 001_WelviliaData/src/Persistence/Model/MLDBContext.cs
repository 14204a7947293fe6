using Microsoft.EntityFrameworkCore;

namespace Welvilia.Data.Persistence.Model
{
    public class MLDBContext : DbContext
    {

        /// <summary>
        /// Without options the context falls back in OnConfiguring to the SQLite connection in
        /// MLDB_SQLITE when that is set, else to the local SQL Express connection.
        /// </summary>
        public MLDBContext() { }
        public MLDBContext(DbContextOptions<MLDBContext> options) : base(options) { }
        public virtual DbSet<Review> Reviews { get; set; }
        public virtual DbSet<Label> Labels { get; set; }
        public virtual DbSet<Prediction> Predictions { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The SQLite stand-in or the hard-coded connection is used only when options did not
            // already configure a provider.
            string sqlite = System.Environment.GetEnvironmentVariable("MLDB_SQLITE");
            if (!optionsBuilder.IsConfigured && !string.IsNullOrEmpty(sqlite))
            {
                optionsBuilder.UseSqlite(sqlite);
            }
            else if (!optionsBuilder.IsConfigured)
            {
                optionsBuilder.UseSqlServer("Server=.\\SQLExpress;Database=ML;Trusted_Connection=True;");
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Dictionary>(entity =>
            {
                // Ids are supplied by the application, never generated.
                entity.Property(e => e.Id).ValueGeneratedNever();

                entity.Property(e => e.Phrase)
                    .IsRequired();
            });

            modelBuilder.Entity<Label>(entity =>
            {
                entity.HasKey(e => e.ReviewId);

                // The key comes from the review's generated Id, so it is not generated here.
                entity.Property(e => e.ReviewId)
                    .HasColumnName("ReviewId").ValueGeneratedNever();
            });
        }
    }
}
