using Microsoft.EntityFrameworkCore;

namespace Welvilia.Data.Persistence.Model
{
    public class MLDBContext : DbContext
    {

        /// <summary>
        /// Without options the context falls back to the local SQL Express connection in
        /// OnConfiguring.
        /// </summary>
        public MLDBContext() { }
        public MLDBContext(DbContextOptions<MLDBContext> options) : base(options) { }
        public virtual DbSet<Review> Reviews { get; set; }
        public virtual DbSet<Label> Labels { get; set; }
        public virtual DbSet<Prediction> Predictions { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The hard-coded connection is used only when options did not already configure a
            // provider.
            if (!optionsBuilder.IsConfigured)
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
