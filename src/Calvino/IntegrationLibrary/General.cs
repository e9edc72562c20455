using System;
using VaultDbModel;

namespace Calvino.IntegrationLibrary
{
    public static class General
    {
        /// <summary>The application name the integration workers report errors under.</summary>
        public static string SourceApplicationName { get; set; }

        /// <summary>Cancels the internal order of a marketplace order that the marketplace canceled.</summary>
        public static void ProcessMarketplaceCancellation(string marketplace, string marketplaceOrderId, int internalOrderId, int cancellationReason)
        {
            using (var ctx = new VaultDbContext())
            {
                var order = ctx.Orders.Find(internalOrderId);
                order.OrderStatus = "Canceled";
                order.CancellationReasonId = cancellationReason;
                order.CancelDate = DateTime.Now;
                ctx.SaveChanges();
            }
        }
    }
}
