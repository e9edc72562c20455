/*
 * Declares what an order fetcher needs for the Marketplace Web Service Orders client: a
 * parameterless retriable-call delegate, throttle wait times in milliseconds, the client, seller
 * id, marketplace id array and the last call time, which starts at DateTime.MinValue.
 */
using System;

using MarketplaceWebServiceOrders;
using MarketplaceWebServiceOrders.Model;

using VaultProcessor.BLL;

namespace VaultProcessor.WebServices.AmazonMarketplaceGetOrders
{
    public class OrderFetcher
    {
        public delegate void RetriableMethodCall();

        public const int DEFAULT_THROTTLED_WAIT_TIMEOUT = 600000;   // in milliseconds (600,000 = 10 minutes)
        private const int LIST_ORDERS_DEFAULT_THROTTLE_LIMIT = 12000;
        private const int LIST_ORDER_ITEMS_DEFAULT_THROTTLE_LIMIT = 600000;

        private MarketplaceWebServiceOrdersClient mwsService;
        private string mwsSellerId;
        private string[] mwsMarketplaceIdList;

        private DateTime lastServiceCall = DateTime.MinValue;

        public OrderFetcher()
        {
        }
    }
}
