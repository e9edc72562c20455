/*
 * Holds the repositories that read and write the Vault tables for admin data, marketplace orders
 * and product commission lookups. Each repository inherits its own database context from
 * Repository, and queries run against it until the repository is disposed. Reads use LINQ, or
 * FromSqlRaw on database functions for two result sets. Every InsertOrUpdate method passes its
 * entity to the base InsertOrUpdate, which applies ObjectState to the entity and its children and
 * saves at once.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VaultDbModel;

namespace VaultDataLayer.Models
{
    public class AdminRepository : Repository
    {
        /// <summary>The sales channels enabled for automated order processing.</summary>
        public List<SalesChannel> GetSalesChannels()
        {
            return Context.SalesChannels.Where(s => s.AutomatedOrderProcessing).ToList();
        }

        public List<spGetMfgPartNosForAmazonProductBindings_Result> GetMfgPartNosForAmazonProductBindings()
        {
            // The function is called as SELECT * FROM a quoted name, so its column names must
            // match the result type's properties.
            return Context.Set<spGetMfgPartNosForAmazonProductBindings_Result>()
                .FromSqlRaw("SELECT * FROM \"spGetMfgPartNosForAmazonProductBindings\"()").ToList();
        }

        public List<MarketplaceSkuBindingXref> GetActiveMarketplaceSkuBindingXrefs(int marketplaceId, string asin)
        {
            // Only rows flagged Active count, so inactive bindings for the same ASIN are left out.
            return Context.MarketplaceSkuBindingXrefs.Where(x => x.MarketplaceId == marketplaceId && x.MarketplaceSku == asin && x.Active).ToList();
        }

        public List<MarketplaceProductParentXref> GetMarketplaceProductParentXrefs(int marketplaceId, string asin)
        {
            return Context.MarketplaceProductParentXrefs.Where(x => x.MarketplaceId == marketplaceId && x.MarketplaceSku == asin).ToList();
        }

        public MarketplaceBinding GetMarketplaceBinding(int marketplaceId, string binding, string group, string type)
        {
            // All four fields must match. With no match null comes back, and with several matches
            // any one of them does.
            return Context.MarketplaceBindings.FirstOrDefault(b => b.MarketplaceId == marketplaceId && b.BindingName == binding
                                                                   && b.BindingGroup == group && b.BindingType == type);
        }

        public MarketplaceProductCategory GetMarketplaceProductCategory(int marketplaceId, string asin)
        {
            return Context.MarketplaceProductCategories.FirstOrDefault(c => c.MarketplaceId == marketplaceId && c.MarketplaceSku == asin);
        }

        public MarketplaceBinding InsertOrUpdateMarketplaceBinding(MarketplaceBinding binding)
        {
            // Returns the same entity after saving, so keys the database generated can be read
            // from it.
            return InsertOrUpdate(binding);
        }

        public void InsertOrUpdateMarketplaceSkuBinding(MarketplaceSkuBindingXref xref)
        {
            InsertOrUpdate(xref);
        }

        public void InsertOrUpdateMarketplaceProductParentXref(MarketplaceProductParentXref xref)
        {
            InsertOrUpdate(xref);
        }

        public void InsertOrUpdateMarketplaceSkuBindingError(MarketplaceSkuBindingError error)
        {
            InsertOrUpdate(error);
        }

        public void InsertOrUpdateMarketplaceProductCategory(MarketplaceProductCategory category)
        {
            InsertOrUpdate(category);
        }
    }

    public class OrderRepository : Repository
    {
        public void InsertOrUpdateAmazonOrder(AmazonOrder order)
        {
            InsertOrUpdate(order);
        }

        public NeweggOrder GetNewEggOrder(string neweggOrderId)
        {
            // Find looks up by NeweggOrderId, the entity's key, and returns null when no order has
            // it.
            return Context.NeweggOrders.Find(neweggOrderId);
        }

        public void InsertOrUpdateNeweggOrder(NeweggOrder order)
        {
            InsertOrUpdate(order);
        }

        /// <summary>The channel's Newegg orders whose status can still change: not Invoiced (3), not Voided (4).</summary>
        public List<NeweggOrder> GetNeweggOrdersForStatusProcessing(int salesChannelId)
        {
            return Context.NeweggOrders.Where(o => o.SalesChannelId == salesChannelId && o.OrderStatus != 3 && o.OrderStatus != 4).ToList();
        }

        public List<spGetNeweggOrderTrackingExportData_Result> GetNeweggOrderTrackingData(int taskId, int? salesChannelId)
        {
            // salesChannelId is sent as a parameter ({0}), not pasted into the SQL text.
            return Context.Set<spGetNeweggOrderTrackingExportData_Result>()
                .FromSqlRaw("SELECT * FROM \"spGetNeweggOrderTrackingExportData\"({0})", salesChannelId).ToList();
        }

        public RakutenOrder GetRakutenOrder(string receiptId)
        {
            return Context.RakutenOrders.Find(receiptId);
        }

        public void InsertOrUpdateRakutenOrder(RakutenOrder order)
        {
            InsertOrUpdate(order);
        }
    }

    public class MarketplaceProductClassificationRepository : Repository
    {
        /// <summary>The referral fee (percent) of the commission category the product is classified in on the channel; null when unclassified.</summary>
        public double? FindMarketplaceCommissionCategoryReferralFee(string mfgPartNo, int salesChannelId)
        {
            // Casting to double? is what lets an empty result come back as null rather than 0. A
            // classified part whose category fee is 15 returns 15, and if several classifications
            // match, any one is used.
            return (from c in Context.MarketplaceProductClassifications
                    join k in Context.MarketplaceCommissionCategories on c.MarketplaceCommissionCategoryId equals k.MarketplaceCommissionCategoryId
                    where c.MfgPartNo == mfgPartNo && c.SalesChannelId == salesChannelId
                    select (double?)k.ReferralFee).FirstOrDefault();
        }
    }
}

namespace VaultDataLayer.Repositories
{
    public class AmazonOrderRepository : Repository
    {
        /// <summary>
        /// The query runs only when enumerated, and only while the repository's context is still
        /// open.
        /// </summary>
        public IQueryable<AmazonOrder> All
        {
            get { return Context.AmazonOrders; }
        }
    }
}
