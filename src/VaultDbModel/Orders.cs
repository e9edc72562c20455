/*
 * Declares the order entities for the internal order and for Amazon, Newegg and Rakuten
 * marketplace orders with their lines. It also declares the sales channel, the web service error
 * log and a Newegg tracking export row. Marketplace order and line classes derive from
 * StatefulEntity, so a whole order graph can go through one InsertOrUpdate call, each node by its
 * own ObjectState. Lines hang off their order through a list that starts empty and a foreign key
 * named like the order's key, which EF Core links by convention.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VaultDbModel
{
    public class SalesChannel
    {
        public int SalesChannelId { get; set; }
        /// <summary>
        /// GetSalesChannels returns only channels with this flag set.
        /// </summary>
        public bool AutomatedOrderProcessing { get; set; }
    }

    /// <summary>The internal order that a marketplace order becomes.</summary>
    public class Order
    {
        public enum CancellationReason
        {
            NeweggOrderCanceled = 1
        }

        public int OrderId { get; set; }
        public string OrderStatus { get; set; }
        /// <summary>
        /// Set along with OrderStatus "Canceled" and CancelDate by ProcessMarketplaceCancellation.
        /// </summary>
        public int? CancellationReasonId { get; set; }
        public DateTime? CancelDate { get; set; }
    }

    public class AmazonOrder : StatefulEntity
    {
        /// <summary>
        /// The key by convention, and the value ProcessAmazonOrderChanges looks up the stored order
        /// by.
        /// </summary>
        public string AmazonOrderId { get; set; }
        public int SalesChannelId { get; set; }
        /// <summary>
        /// Set only when ProcessAmazonOrderChanges first creates the order; updates leave it as
        /// stored.
        /// </summary>
        public bool LockedForAutomatedProcessing { get; set; }
        public string OrderStatus { get; set; }
        public DateTime PurchaseDate { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string FulfillmentChannel { get; set; }
        public string BuyerName { get; set; }
        public string BuyerEmail { get; set; }
        public string ShipToName { get; set; }
        public string ShipToAddressLine1 { get; set; }
        public string ShipToAddressLine2 { get; set; }
        public string ShipToCity { get; set; }
        public string ShipToState { get; set; }
        public string ShipToPostalCode { get; set; }
        public string ShipToCountryCode { get; set; }
        public string ShipToPhone { get; set; }
        /// <summary>
        /// Null when Amazon sends no order total.
        /// </summary>
        public decimal? OrderTotal { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Stays null until ProcessAmazonOrderChanges finds that a stored order has changed.
        /// </summary>
        public DateTime? ModifyDate { get; set; }
        /// <summary>
        /// Starts as an empty list so a new order can take lines at once. Loaded lines keep the
        /// default Unchanged state unless ProcessAmazonOrderItemChanges marks them.
        /// </summary>
        public List<AmazonOrderLine> AmazonOrderLines { get; set; } = new List<AmazonOrderLine>();
    }

    public class AmazonOrderLine : StatefulEntity
    {
        /// <summary>
        /// Marked as the key because the name does not follow the class-name-plus-Id convention;
        /// Amazon's item id is used directly.
        /// </summary>
        [Key]
        public string OrderItemId { get; set; }
        /// <summary>
        /// Foreign key to AmazonOrder, found by convention. ProcessAmazonOrderItemChanges does not
        /// set it, so EF Core fills it from the owning order's list when the graph is saved.
        /// </summary>
        public string AmazonOrderId { get; set; }
        public string ASIN { get; set; }
        public string SellerSKU { get; set; }
        public string Title { get; set; }
        public int QuantityOrdered { get; set; }
        public int QuantityShipped { get; set; }
        public decimal? ItemPrice { get; set; }
        public decimal? ShippingPrice { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }
    }

    /// <summary>
    /// Not a StatefulEntity, because AmazonFunctions.Log adds each row directly and saves it.
    /// </summary>
    public class AmazonWebServiceError
    {
        public int AmazonWebServiceErrorId { get; set; }
        public string ApplicationName { get; set; }
        public string ErrorCode { get; set; }
        public string Message { get; set; }
        public string RequestId { get; set; }
        /// <summary>
        /// The time the error was logged, or the time Amazon's message gave when it could be
        /// parsed.
        /// </summary>
        public DateTime DateAdded { get; set; }
    }

    public class NeweggOrder : StatefulEntity
    {
        public string NeweggOrderId { get; set; }
        public int? InternalOrderId { get; set; }
        public int SalesChannelId { get; set; }
        public bool LockedForAutomatedProcessing { get; set; }
        public string SellerId { get; set; }
        /// <summary>
        /// Stored as a number, while the GetOrderInfo answer carries InvoiceNumber as text.
        /// </summary>
        public int? NeweggInvoiceNo { get; set; }
        public string OrderDownloaded { get; set; }
        public DateTime OrderDate { get; set; }
        /// <summary>
        /// A numeric Newegg status; GetNeweggOrdersForStatusProcessing leaves out 3 and 4.
        /// </summary>
        public int OrderStatus { get; set; }
        public string OrderStatusDescription { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhoneNumber { get; set; }
        public string CustomerEmailAddress { get; set; }
        public string ShipToAddressLine1 { get; set; }
        public string ShipToAddressLine2 { get; set; }
        public string ShipToCity { get; set; }
        public string ShipToState { get; set; }
        public string ShipToZipCode { get; set; }
        public string ShipToCountry { get; set; }
        public string ShipService { get; set; }
        public string ShipToFirstName { get; set; }
        public string ShipToLastName { get; set; }
        public string ShipToCompany { get; set; }
        public decimal OrderItemAmount { get; set; }
        public decimal ShippingAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public int OrderQty { get; set; }
        public decimal RefundAmount { get; set; }
        public decimal OrderTotalAmount { get; set; }
        /// <summary>
        /// Text here, while the GetOrderInfo answer gives IsAutoVoid its own type.
        /// </summary>
        public string IsAutoVoid { get; set; }
        public int SalesChannel { get; set; }
        public int FulfillmentOption { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
        /// <summary>
        /// Lines start empty, and each line's NeweggOrderId links it back by convention.
        /// </summary>
        public List<NeweggOrderLine> NeweggOrderLines { get; set; } = new List<NeweggOrderLine>();
    }

    public class NeweggOrderLine : StatefulEntity
    {
        public int NeweggOrderLineId { get; set; }
        public string NeweggOrderId { get; set; }
        public string SellerPartNo { get; set; }
        public string NeweggItemNo { get; set; }
        public string MfgPartNo { get; set; }
        public string UpcCode { get; set; }
        public string Description { get; set; }
        public int OrderedQty { get; set; }
        public int ShippedQty { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal ExtendUnitPrice { get; set; }
        public decimal UnitShippingCharge { get; set; }
        public decimal ExtendShippingCharge { get; set; }
        public int Status { get; set; }
        public string StatusDescription { get; set; }
        public decimal EstimatedEarnings { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
    }

    public class RakutenOrder : StatefulEntity
    {
        /// <summary>
        /// The key that GetRakutenOrder finds by, passed there as a receipt id.
        /// </summary>
        public string RakutenOrderId { get; set; }
        public int MerchantShopperNumber { get; set; }
        /// <summary>
        /// Nullable here, unlike on the Amazon and Newegg orders, so a Rakuten order may have no
        /// sales channel.
        /// </summary>
        public int? SalesChannelId { get; set; }
        public bool LockedForAutomatedProcessing { get; set; }
        public string OrderStatus { get; set; }
        public DateTime? DateEntered { get; set; }
        public string BillToCompany { get; set; }
        public string BillToPhone { get; set; }
        public string BillToFirstName { get; set; }
        public string BillToLastName { get; set; }
        public string BuyerEmail { get; set; }
        public string ShipToName { get; set; }
        public string ShipToCompanyName { get; set; }
        public string ShipToAddressLine1 { get; set; }
        public string ShipToAddressLine2 { get; set; }
        public string ShipToCity { get; set; }
        public string ShipToState { get; set; }
        public string ShipToZip { get; set; }
        public int? ShippingMethodId { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? TaxTotal { get; set; }
        public decimal? ShippingTotal { get; set; }
        public decimal? OrderTotal { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
        /// <summary>
        /// Lines start empty and link back through RakutenOrderId.
        /// </summary>
        public List<RakutenOrderLine> RakutenOrderLines { get; set; } = new List<RakutenOrderLine>();
    }

    public class RakutenOrderLine : StatefulEntity
    {
        /// <summary>
        /// Apart from this key and the two dates, every field is nullable, so missing values stay
        /// null rather than 0.
        /// </summary>
        public int RakutenOrderLineId { get; set; }
        public string RakutenOrderId { get; set; }
        public int? OrderItemId { get; set; }
        public int? Sku { get; set; }
        public string ReferenceId { get; set; }
        public int? ListingId { get; set; }
        public int? Quantity { get; set; }
        public int? QtyShipped { get; set; }
        public int? QtyCancelled { get; set; }
        public string Title { get; set; }
        public decimal? Price { get; set; }
        public decimal? ProductRev { get; set; }
        public decimal? ShippingCost { get; set; }
        public decimal? ProductOwed { get; set; }
        public decimal? ShippingOwed { get; set; }
        public decimal? Commission { get; set; }
        public decimal? ShippingFee { get; set; }
        public decimal? PerItemFee { get; set; }
        public decimal? TaxCost { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
    }

    /// <summary>A shipped package item of a Newegg order, to be sent to Newegg (spGetNeweggOrderTrackingExportData).</summary>
    public class spGetNeweggOrderTrackingExportData_Result
    {
        public string NeweggOrderId { get; set; }
        public string TrackingNo { get; set; }
        /// <summary>
        /// A nullable DateTime here, while the ship notice's ShipDate is a string, so it has to be
        /// formatted before sending.
        /// </summary>
        public DateTime? ShipDate { get; set; }
        public string ShipCarrier { get; set; }
        public string ShipService { get; set; }
        public string NeweggItemNo { get; set; }
        public string SellerPartNo { get; set; }
        /// <summary>
        /// Nullable here, while ShippedQty in the ship notice is a plain int.
        /// </summary>
        public int? QtyShipped { get; set; }
    }

    public class VendorProductCategory
    {
    }
}
