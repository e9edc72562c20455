/*
 * Describes the XML shape of orders and their items in a Newegg GetOrderInfo answer. XmlSerializer
 * fills these classes by matching element names to property names, and each order carries its
 * items in ItemInfoList.
 */
namespace Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderInfo
{
    /// <remarks>An order of the GetOrderInfo answer.</remarks>
    public class NeweggAPIResponseResponseBodyOrderInfo
    {
        /// <summary>
        /// Like every property here, this is read from the child element of the same name; an
        /// absent element leaves the default value, null or 0.
        /// </summary>
        public string SellerID { get; set; }
        public string OrderNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public NeweggAPIResponseResponseBodyOrderInfoOrderDownloaded OrderDownloaded { get; set; }
        /// <summary>
        /// Kept as text, since nothing here parses the date.
        /// </summary>
        public string OrderDate { get; set; }
        /// <summary>
        /// A numeric status code; its text arrives separately in OrderStatusDescription.
        /// </summary>
        public int OrderStatus { get; set; }
        public NeweggAPIResponseResponseBodyOrderInfoOrderStatusDescription OrderStatusDescription { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhoneNumber { get; set; }
        public string CustomerEmailAddress { get; set; }
        public string ShipToAddress1 { get; set; }
        public string ShipToAddress2 { get; set; }
        public string ShipToCityName { get; set; }
        public string ShipToStateCode { get; set; }
        public string ShipToZipCode { get; set; }
        public string ShipToCountryCode { get; set; }
        public string ShipService { get; set; }
        public string ShipToFirstName { get; set; }
        public string ShipToLastName { get; set; }
        public string ShipToCompany { get; set; }
        /// <summary>
        /// The amounts are decimal and are read from XML number text such as 12.50.
        /// </summary>
        public decimal OrderItemAmount { get; set; }
        public decimal ShippingAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal RefundAmount { get; set; }
        public decimal OrderTotalAmount { get; set; }
        public int OrderQty { get; set; }
        public NeweggAPIResponseResponseBodyOrderInfoIsAutoVoid IsAutoVoid { get; set; }
        public int SalesChannel { get; set; }
        public int FulfillmentOption { get; set; }

        /// <summary>
        /// Items arrive as ItemInfo elements inside an ItemInfoList element, one per item.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("ItemInfo", IsNullable=false)]
        public NeweggAPIResponseResponseBodyOrderInfoItemInfo[] ItemInfoList { get; set; }
    }

    /// <remarks>An item of an order of the GetOrderInfo answer.</remarks>
    public class NeweggAPIResponseResponseBodyOrderInfoItemInfo
    {
        public string SellerPartNumber { get; set; }
        public string NeweggItemNumber { get; set; }
        public string MfrPartNumber { get; set; }
        public string UPCCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Ordered and shipped counts are kept apart, so a partly shipped item shows, for example,
        /// 3 ordered and 1 shipped.
        /// </summary>
        public int OrderedQty { get; set; }
        public int ShippedQty { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal ExtendUnitPrice { get; set; }
        public decimal UnitShippingCharge { get; set; }
        public decimal ExtendShippingCharge { get; set; }
        /// <summary>
        /// A numeric item status, with its text in StatusDescription.
        /// </summary>
        public int Status { get; set; }
        public string StatusDescription { get; set; }
    }
}
