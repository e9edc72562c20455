/*
 * Maps Amazon Marketplace orders and their items onto AmazonOrder and AmazonOrderLine entities,
 * and logs Amazon web service errors to the database. ProcessAmazonOrderChanges loads the stored
 * order and its lines in a short-lived context, copies the service fields onto it and returns it
 * with ObjectState set. ProcessAmazonOrderItemChanges then adds or updates lines on that same
 * entity. The entity leaves its context detached, so the ObjectState values it carries are what
 * OrderRepository.InsertOrUpdateAmazonOrder would apply. The three error loggers all end in Log,
 * which inserts and saves one row per call.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using MarketplaceWebServiceOrders;
using MarketplaceWebServiceOrders.Model;
using MarketplaceWebServiceProducts;
using VaultDbModel;

namespace Calvino.IntegrationLibrary.AmazonMarketplace
{
    public static class AmazonFunctions
    {
        /// <summary>
        /// The Amazon order as it is to be stored: a new one (Added), or the stored one with its changed fields (Modified);
        /// null when the stored order has not changed.
        /// </summary>
        public static AmazonOrder ProcessAmazonOrderChanges(MarketplaceWebServiceOrders.Model.Order order, int salesChannelId, bool lockForAutomatedOrderProcessing)
        {
            using (var ctx = new VaultDbContext())
            {
                // Lines are loaded with the order so ProcessAmazonOrderItemChanges can match
                // existing lines by OrderItemId instead of adding duplicates.
                var amazonOrder = ctx.AmazonOrders.Include(o => o.AmazonOrderLines).FirstOrDefault(o => o.AmazonOrderId == order.AmazonOrderId);
                bool isNew = amazonOrder == null;
                if (isNew)
                {
                    // A new order is marked Added, and the lock flag and sales channel are set
                    // only here, so later updates never overwrite them.
                    amazonOrder = new AmazonOrder
                    {
                        ObjectState = ObjectState.Added,
                        AmazonOrderId = order.AmazonOrderId,
                        SalesChannelId = salesChannelId,
                        LockedForAutomatedProcessing = lockForAutomatedOrderProcessing,
                        CreateDate = DateTime.Now
                    };
                }

                // A missing shipping address becomes an empty Address, so every ship-to field is
                // left null instead of throwing.
                var address = order.ShippingAddress ?? new Address();
                amazonOrder.OrderStatus = order.OrderStatus;
                amazonOrder.PurchaseDate = order.PurchaseDate;
                amazonOrder.LastUpdateDate = order.LastUpdateDate;
                amazonOrder.FulfillmentChannel = order.FulfillmentChannel.ToString();
                amazonOrder.BuyerName = order.BuyerName;
                amazonOrder.BuyerEmail = order.BuyerEmail;
                amazonOrder.ShipToName = address.Name;
                amazonOrder.ShipToAddressLine1 = address.AddressLine1;
                amazonOrder.ShipToAddressLine2 = address.AddressLine2;
                amazonOrder.ShipToCity = address.City;
                amazonOrder.ShipToState = address.StateOrRegion;
                amazonOrder.ShipToPostalCode = address.PostalCode;
                amazonOrder.ShipToCountryCode = address.CountryCode;
                amazonOrder.ShipToPhone = address.Phone;
                amazonOrder.OrderTotal = ToDecimal(order.OrderTotal);

                // For a stored order, an assignment above counts as a change only where the value
                // differs from what was loaded. If none differs, HasChanges is false and null is
                // returned, meaning there is nothing to save.
                if (!isNew)
                {
                    if (!ctx.ChangeTracker.HasChanges())
                    {
                        return null;
                    }
                    amazonOrder.ObjectState = ObjectState.Modified;
                    amazonOrder.ModifyDate = DateTime.Now;
                }
                return amazonOrder;
            }
        }

        /// <summary>Adds the item to the order as a line, or updates the line of the same order item.</summary>
        public static void ProcessAmazonOrderItemChanges(ref AmazonOrder amazonOrder, OrderItem item)
        {
            // Lines are matched on OrderItemId, and an item with no match becomes a new Added line
            // appended to the order's list.
            var line = amazonOrder.AmazonOrderLines.FirstOrDefault(l => l.OrderItemId == item.OrderItemId);
            if (line == null)
            {
                line = new AmazonOrderLine { ObjectState = ObjectState.Added, OrderItemId = item.OrderItemId, CreateDate = DateTime.Now };
                amazonOrder.AmazonOrderLines.Add(line);
            }
            else
            {
                // An existing line is marked Modified on every call, even when no field differs.
                line.ObjectState = ObjectState.Modified;
                line.ModifyDate = DateTime.Now;
            }
            line.ASIN = item.ASIN;
            line.SellerSKU = item.SellerSKU;
            line.Title = item.Title;
            line.QuantityOrdered = item.QuantityOrdered;
            line.QuantityShipped = item.QuantityShipped;
            // Prices go through ToDecimal, so a missing Money leaves the price null.
            line.ItemPrice = ToDecimal(item.ItemPrice);
            line.ShippingPrice = ToDecimal(item.ShippingPrice);
        }

        public static void LogAmazonWebServiceError(string applicationName, MarketplaceWebServiceOrdersException exception)
        {
            Log(applicationName, exception.ErrorCode, exception.Message, exception.RequestId, DateTime.Now);
        }

        public static void LogAmazonWebServiceError(string errorCode, string message, string requestId, string dateAdded)
        {
            DateTime date;
            // A dateAdded that DateTime.TryParse cannot read, null included, falls back to the
            // current time.
            Log(General.SourceApplicationName, errorCode, message, requestId, DateTime.TryParse(dateAdded, out date) ? date : DateTime.Now);
        }

        public static void LogAmazonWebServiceProductError(MarketplaceWebServiceProductsException exception)
        {
            Log(General.SourceApplicationName, exception.ErrorCode, exception.Message, exception.RequestId, DateTime.Now);
        }

        /// <summary>
        /// Each call opens its own context and saves at once, so every logged error is committed
        /// apart from any other work.
        /// </summary>
        private static void Log(string applicationName, string errorCode, string message, string requestId, DateTime dateAdded)
        {
            using (var ctx = new VaultDbContext())
            {
                ctx.AmazonWebServiceErrors.Add(new AmazonWebServiceError
                {
                    ApplicationName = applicationName,
                    ErrorCode = errorCode,
                    Message = message,
                    RequestId = requestId,
                    DateAdded = dateAdded
                });
                ctx.SaveChanges();
            }
        }

        private static decimal? ToDecimal(Money money)
        {
            // Money.Amount is parsed with the invariant culture, so "12.50" gives 12.50 whatever
            // the machine's locale.
            return money == null ? (decimal?)null : decimal.Parse(money.Amount, CultureInfo.InvariantCulture);
        }
    }
}
