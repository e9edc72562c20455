// Stand-in for Amazon's MWS Orders client library (MarketplaceWebServiceOrders), which no registry serves:
// the client, requests, answers and exception that this project's code uses, written from its callers.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MarketplaceWebService;
using MarketplaceWebServiceOrders.Model;

namespace MarketplaceWebServiceOrders
{
    public class MarketplaceWebServiceOrdersConfig : MwsConfig
    {
    }

    public class MarketplaceWebServiceOrdersException : MwsException
    {
        public MarketplaceWebServiceOrdersException(string message, string errorCode, string requestId) : base(message, errorCode, requestId)
        {
        }
    }

    public class MarketplaceWebServiceOrdersClient : MwsClient
    {
        public MarketplaceWebServiceOrdersClient(string applicationName, string applicationVersion, string accessKeyId, string secretAccessKey,
                                                 MarketplaceWebServiceOrdersConfig config)
            : base(applicationName, applicationVersion, accessKeyId, secretAccessKey, config)
        {
        }

        public ListOrdersResponse ListOrders(ListOrdersRequest request) { return Invoke<ListOrdersResponse>(request); }
        public ListOrdersByNextTokenResponse ListOrdersByNextToken(ListOrdersByNextTokenRequest request) { return Invoke<ListOrdersByNextTokenResponse>(request); }
        public GetOrderResponse GetOrder(GetOrderRequest request) { return Invoke<GetOrderResponse>(request); }
        public ListOrderItemsResponse ListOrderItems(ListOrderItemsRequest request) { return Invoke<ListOrderItemsResponse>(request); }
        public ListOrderItemsByNextTokenResponse ListOrderItemsByNextToken(ListOrderItemsByNextTokenRequest request) { return Invoke<ListOrderItemsByNextTokenResponse>(request); }

        protected override Exception Error(string code, string message, string requestId)
        {
            return new MarketplaceWebServiceOrdersException(message, code, requestId);
        }
    }
}

namespace MarketplaceWebServiceOrders.Model
{
    public class MarketplaceIdList
    {
        public List<string> Id { get; set; } = new List<string>();
    }

    public class OrderIdList
    {
        public List<string> Id { get; set; } = new List<string>();
    }

    public class ListOrdersRequest
    {
        public string SellerId { get; set; }
        public DateTime LastUpdatedAfter { get; set; }
        public DateTime LastUpdatedBefore { get; set; }
        public MarketplaceIdList MarketplaceId { get; set; }
    }

    public class ListOrdersByNextTokenRequest
    {
        public string SellerId { get; set; }
        public string NextToken { get; set; }
    }

    public class GetOrderRequest
    {
        public string SellerId { get; set; }
        public OrderIdList AmazonOrderId { get; set; }
    }

    public class ListOrderItemsRequest
    {
        public string SellerId { get; set; }
        public string AmazonOrderId { get; set; }
    }

    public class ListOrderItemsByNextTokenRequest
    {
        public string SellerId { get; set; }
        public string NextToken { get; set; }
    }

    public class ListOrdersResponse { public ListOrdersResult ListOrdersResult { get; set; } }
    public class ListOrdersByNextTokenResponse { public ListOrdersResult ListOrdersByNextTokenResult { get; set; } }
    public class GetOrderResponse { public ListOrdersResult GetOrderResult { get; set; } }
    public class ListOrderItemsResponse { public ListOrderItemsResult ListOrderItemsResult { get; set; } }
    public class ListOrderItemsByNextTokenResponse { public ListOrderItemsResult ListOrderItemsByNextTokenResult { get; set; } }

    public class ListOrdersResult
    {
        public string NextToken { get; set; }
        public OrderList Orders { get; set; } = new OrderList();
    }

    public class OrderList
    {
        [XmlElement("Order")]
        public List<Order> Order { get; set; } = new List<Order>();
    }

    public class ListOrderItemsResult
    {
        public string NextToken { get; set; }
        public OrderItemList OrderItems { get; set; } = new OrderItemList();
    }

    public class OrderItemList
    {
        [XmlElement("OrderItem")]
        public List<OrderItem> OrderItem { get; set; } = new List<OrderItem>();
    }

    public enum FulfillmentChannelEnum
    {
        MFN,
        AFN
    }

    /// <summary>
    /// This stub's Order has only the fields listed, while the MWS Orders API's Order also carries
    /// others, such as SalesChannel, NumberOfItemsShipped and NumberOfItemsUnshipped, which are
    /// never available here.
    /// </summary>
    public class Order
    {
        public string AmazonOrderId { get; set; }
        public DateTime PurchaseDate { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string OrderStatus { get; set; }
        public FulfillmentChannelEnum FulfillmentChannel { get; set; }
        public string BuyerName { get; set; }
        public string BuyerEmail { get; set; }
        public Address ShippingAddress { get; set; }
        public Money OrderTotal { get; set; }
    }

    public class Address
    {
        public string Name { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string StateOrRegion { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
        public string Phone { get; set; }
    }

    public class Money
    {
        public string CurrencyCode { get; set; }
        public string Amount { get; set; }
    }

    /// <summary>
    /// OrderItem likewise lacks the API's tax and discount amounts, such as ItemTax and
    /// PromotionDiscount.
    /// </summary>
    public class OrderItem
    {
        public string OrderItemId { get; set; }
        public string ASIN { get; set; }
        public string SellerSKU { get; set; }
        public string Title { get; set; }
        public int QuantityOrdered { get; set; }
        public int QuantityShipped { get; set; }
        public Money ItemPrice { get; set; }
        public Money ShippingPrice { get; set; }
    }
}
