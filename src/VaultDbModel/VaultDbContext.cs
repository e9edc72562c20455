/*
 * Sets up the EF Core context for the Vault PostgreSQL database, with one DbSet per entity type
 * and the connection string read from App.config. It also registers two result types that have no
 * DbSet, and marks all four of its keyless types as such. Callers query or add through the sets,
 * and can turn automatic change detection on or off through Configuration, which is the context's
 * ChangeTracker itself.
 */
using System.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace VaultDbModel
{
    /// <summary>
    /// The Vault database (PostgreSQL, schema in VaultSchema.sql), on the connection string "VaultDbContext" of App.config.
    /// </summary>
    public class VaultDbContext : DbContext
    {
        public DbSet<Task> Tasks { get; set; }
        public DbSet<TaskRun> TaskRuns { get; set; }
        public DbSet<vIntegrationTask> vIntegrationTasks { get; set; }
        public DbSet<vIntegrationParameter> vIntegrationParameters { get; set; }
        public DbSet<SalesChannel> SalesChannels { get; set; }
        public DbSet<Order> Orders { get; set; }
        public DbSet<AmazonOrder> AmazonOrders { get; set; }
        public DbSet<AmazonWebServiceError> AmazonWebServiceErrors { get; set; }
        public DbSet<NeweggOrder> NeweggOrders { get; set; }
        public DbSet<RakutenOrder> RakutenOrders { get; set; }
        public DbSet<MarketplaceBinding> MarketplaceBindings { get; set; }
        public DbSet<MarketplaceSkuBindingXref> MarketplaceSkuBindingXrefs { get; set; }
        public DbSet<MarketplaceSkuBindingError> MarketplaceSkuBindingErrors { get; set; }
        public DbSet<MarketplaceProductParentXref> MarketplaceProductParentXrefs { get; set; }
        public DbSet<MarketplaceProductCategory> MarketplaceProductCategories { get; set; }
        public DbSet<MarketplaceProductClassification> MarketplaceProductClassifications { get; set; }
        public DbSet<MarketplaceCommissionCategory> MarketplaceCommissionCategories { get; set; }

        /// <summary>Change tracking options (AutoDetectChangesEnabled), under the name the callers use.</summary>
        public ChangeTracker Configuration
        {
            // Returns the context's own ChangeTracker, so a change such as
            // AutoDetectChangesEnabled = false holds for this context instance and no other.
            get { return ChangeTracker; }
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Runs when the context first needs its options. If App.config has no "VaultDbContext"
            // entry, the indexer gives null and this line throws a NullReferenceException.
            optionsBuilder.UseNpgsql(ConfigurationManager.ConnectionStrings["VaultDbContext"].ConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Keyless types are never tracked, so EF Core can only read rows of these four types:
            // edits to them are not saved, and they cannot be added or removed.
            modelBuilder.Entity<vIntegrationTask>().HasNoKey();
            modelBuilder.Entity<vIntegrationParameter>().HasNoKey();
            // These two types have no DbSet on this context. Registered here, they can still be
            // read with Set<T>(), for example through FromSqlRaw.
            modelBuilder.Entity<spGetMfgPartNosForAmazonProductBindings_Result>().HasNoKey();
            modelBuilder.Entity<spGetNeweggOrderTrackingExportData_Result>().HasNoKey();
        }
    }
}
