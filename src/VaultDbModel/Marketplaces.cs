/*
 * Declares the marketplace binding, category and commission entities that AdminRepository and
 * MarketplaceProductClassificationRepository read and write. Classes deriving from StatefulEntity
 * carry the ObjectState that InsertOrUpdate applies. The classification and commission classes are
 * only queried, joined on MarketplaceCommissionCategoryId. By EF Core convention, each table's key
 * is the property named after its class plus Id.
 */
using System;

namespace VaultDbModel
{
    public class MarketplaceBinding : StatefulEntity
    {
        public int MarketplaceBindingId { get; set; }
        public int MarketplaceId { get; set; }
        /// <summary>
        /// With MarketplaceId, these are the four fields GetMarketplaceBinding matches on.
        /// </summary>
        public string BindingName { get; set; }
        public string BindingGroup { get; set; }
        public string BindingType { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
    }

    public class MarketplaceSkuBindingXref : StatefulEntity
    {
        public int MarketplaceSkuBindingXrefId { get; set; }
        public int MarketplaceId { get; set; }
        /// <summary>
        /// Holds the ASIN, which AdminRepository's queries compare to their asin argument.
        /// </summary>
        public string MarketplaceSku { get; set; }
        public int MarketplaceBindingId { get; set; }
        public bool Active { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
    }

    public class MarketplaceSkuBindingError : StatefulEntity
    {
        public int MarketplaceSkuBindingErrorId { get; set; }
        public int MarketplaceId { get; set; }
        public string MarketplaceSku { get; set; }
        public string Error { get; set; }
        public DateTime CreateDate { get; set; }
    }

    public class MarketplaceProductParentXref : StatefulEntity
    {
        public int MarketplaceProductParentXrefId { get; set; }
        public int MarketplaceId { get; set; }
        public string MarketplaceSku { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// Unlike the other entities here, the parent link has no create date and may lack a modify
        /// date and user.
        /// </summary>
        public DateTime? ModifyDate { get; set; }
        public int? ModifyUser { get; set; }
    }

    /// <summary>The marketplace's category of a product (ASIN).</summary>
    public class MarketplaceProductCategory : StatefulEntity
    {
        public int MarketplaceProductCategoryId { get; set; }
        public int MarketplaceId { get; set; }
        public string MarketplaceSku { get; set; }
        public string CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string ParentCategoryId { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
    }

    public class MarketplaceProductClassification
    {
        public int MarketplaceProductClassificationId { get; set; }
        public string MfgPartNo { get; set; }
        public int SalesChannelId { get; set; }
        /// <summary>
        /// Joined to MarketplaceCommissionCategory to find the part's referral fee on the channel.
        /// </summary>
        public int MarketplaceCommissionCategoryId { get; set; }
    }

    public class MarketplaceCommissionCategory
    {
        public int MarketplaceCommissionCategoryId { get; set; }
        /// <summary>
        /// A percent, as FindMarketplaceCommissionCategoryReferralFee returns it.
        /// </summary>
        public double ReferralFee { get; set; }
    }

    /// <summary>An active Amazon ASIN with its recent binding errors (spGetMfgPartNosForAmazonProductBindings).</summary>
    public class spGetMfgPartNosForAmazonProductBindings_Result
    {
        /// <summary>
        /// Filled only through FromSqlRaw, so these names must match the columns the function
        /// returns.
        /// </summary>
        public string MarketplaceSku { get; set; }
        public int? DaysSinceLastError { get; set; }
        public int TotalErrorRecs { get; set; }
    }
}
