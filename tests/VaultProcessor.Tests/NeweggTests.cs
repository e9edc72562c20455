/*
 * Runs the three Newegg workers against the local marketplace server and the local-run rows, then
 * checks the saved NeweggOrders rows and lines, the linked Orders rows, the TaskRuns result, the
 * mails, and what the server itself now reports. A test may first change rows with Sql, then loads
 * its worker through Worker, calls Process directly and reads the outcome with fresh contexts.
 * StandInStatus asks the server for an order's status through the same client library, which shows
 * acknowledgements and shipments from the marketplace side.
 */
using System.Linq;
using Calvino.IntegrationLibrary.NeweggMarketplace;
using GetOrderStatusResponse = Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderStatusResponse;
using Microsoft.EntityFrameworkCore;
using VaultDbModel;
using Xunit;

namespace VaultProcessor.Tests
{
    public class NeweggTests : Harness
    {
        private static GetOrderStatusResponse.QueryOrderStatusInfo StandInStatus(string orderNumber)
        {
            // Port 8086 is the marketplace server started by Harness.
            return new NeweggMarketplaceWebServiceClient("vault-newegg-auth", "vault-newegg-secret", "A0V1",
                "http://127.0.0.1:8086/newegg/ordermgmt/orderstatus/orders?sellerid=A0V1", "GET").GetOrderStatus(orderNumber);
        }

        private static NeweggOrder Order(string neweggOrderId)
        {
            using (var db = new VaultDbContext())
            {
                // Lines are loaded with Include because the context is disposed before callers
                // read them; Single throws if the order was not saved.
                return db.NeweggOrders.Include(o => o.NeweggOrderLines).Single(o => o.NeweggOrderId == neweggOrderId);
            }
        }

        [Fact]
        public void GetOrdersSavesNewOrdersWithEarningsAndConfirmsThem()
        {
            var worker = Worker("NeweggGetOrdersServiceRenroTix");
            worker.Process();

            Assert.Equal("Completed", LastRun(worker).Result);
            var order = Order("100000001");
            // The tuple checks six saved fields at once: downloaded flag, status text, country, an
            // empty second address line, channel 3, and the lock for automated processing.
            Assert.Equal(("true", "Unshipped", "US", null, 3, true), (order.OrderDownloaded, order.OrderStatusDescription, order.ShipToCountry, order.ShipToAddressLine2, order.SalesChannelId, order.LockedForAutomatedProcessing));
            // MFG-100 is classified with an 8% referral fee on channel 3; MFG-200 takes the task's 0.85 multiplier
            Assert.Equal(new[] { 72.8m, 25.5m }, order.NeweggOrderLines.OrderBy(l => l.SellerPartNo).Select(l => l.EstimatedEarnings));
            Assert.Equal("CA", Order("100000002").ShipToCountry);
            // Both orders now read as downloaded on the server, so the worker acknowledged each
            // one.
            Assert.Equal(GetOrderStatusResponse.QueryOrderStatusInfoOrderDownloaded.@true, StandInStatus("100000001").OrderDownloaded);
            Assert.Equal(GetOrderStatusResponse.QueryOrderStatusInfoOrderDownloaded.@true, StandInStatus("100000002").OrderDownloaded);
        }

        [Fact]
        public void GetOrdersOnChannelFiveTakesSixPercentOff()
        {
            // Task 4's SalesChannelId parameter is changed before Worker loads the task.
            Sql("UPDATE \"TaskParameters\" SET \"ParamValue\" = '5' WHERE \"TaskId\" = 4 AND \"ParamName\" = 'SalesChannelId'");
            Worker("NeweggGetOrdersServiceRenroTix").Process();

            // Going by the 0.85 multiplier on channel 3, the MFG-200 line is 30; here it comes out
            // at 28.2, which is 30 less six percent.
            Assert.Equal(new[] { 84.6m, 28.2m }, Order("100000001").NeweggOrderLines.OrderBy(l => l.SellerPartNo).Select(l => l.EstimatedEarnings));
            // On channel 5 the order is not locked for automated processing, unlike channel 3.
            Assert.False(Order("100000001").LockedForAutomatedProcessing);
        }

        [Fact]
        public void GetOrdersCompletesWithErrorsWhenAReferralFeeCannotBeRead()
        {
            // Renaming the column makes the referral-fee lookup fail; the run still finishes, with
            // errors, and mails the failure.
            Sql("ALTER TABLE \"MarketplaceCommissionCategories\" RENAME COLUMN \"ReferralFee\" TO \"Fee\"");
            var worker = Worker("NeweggGetOrdersServiceRenroTix");
            worker.Process();

            Assert.Equal("CompletedWithErrors", LastRun(worker).Result);
            Assert.Contains("An error occured while trying to find the referral fee of", Mails());
        }

        [Fact]
        public void GetOrdersWithAWrongKeyFailsAndMailsTheError()
        {
            // A wrong SecretKey makes the server answer 401, and the run ends as Failed.
            Sql("UPDATE \"TaskParameters\" SET \"ParamValue\" = 'wrong' WHERE \"TaskId\" = 4 AND \"ParamName\" = 'SecretKey'");
            var worker = Worker("NeweggGetOrdersServiceRenroTix");
            worker.Process();

            Assert.Equal("Failed", LastRun(worker).Result);
            // Only the two orders from the local-run rows remain; nothing was downloaded.
            Assert.Equal(2, new VaultDbContext().NeweggOrders.Count());
            var mails = Mails();
            Assert.Contains("Subject: VaultProcessor - CalvinoProcessor - Newegg Get Orders - FetchOrders Error", mails);
            Assert.Contains("401", mails);
        }

        [Fact]
        public void GetOrderStatusesUpdatesStatusesAndCancelsAVoidedOrder()
        {
            // Clearing the flag shows that the status pass writes OrderDownloaded back from the
            // server.
            Sql("UPDATE \"NeweggOrders\" SET \"OrderDownloaded\" = 'false' WHERE \"NeweggOrderId\" = '100000003'");
            var worker = Worker("NeweggGetOrderStatusesServiceRenroTix");
            worker.Process();

            Assert.Equal("Completed", LastRun(worker).Result);
            // The server reports 100000004 as voided, so status 4 with the text Void is saved.
            Assert.Equal((4, "Void"), (Order("100000004").OrderStatus, Order("100000004").OrderStatusDescription));
            Assert.Equal("true", Order("100000003").OrderDownloaded);
            using (var db = new VaultDbContext())
            {
                // The voided order cancels one of the two internal orders with the Newegg
                // cancellation reason and leaves the other Open.
                var orders = db.Orders.OrderBy(o => o.OrderId).ToList();
                Assert.Equal(new[] { "Open", "Canceled" }, orders.Select(o => o.OrderStatus));
                Assert.Equal((int)VaultDbModel.Order.CancellationReason.NeweggOrderCanceled, orders[1].CancellationReasonId);
            }
        }

        [Fact]
        public void GetOrderStatusesGoesOnPastAnOrderTheMarketplaceDoesNotKnow()
        {
            // Copies row 100000003 through a temp table under an id the server does not hold, with
            // no InternalOrderId.
            Sql("CREATE TEMP TABLE unknown AS SELECT * FROM \"NeweggOrders\" WHERE \"NeweggOrderId\" = '100000003';"
                + "UPDATE unknown SET \"NeweggOrderId\" = '099999999', \"InternalOrderId\" = NULL; INSERT INTO \"NeweggOrders\" SELECT * FROM unknown");
            var worker = Worker("NeweggGetOrderStatusesServiceRenroTix");
            worker.Process();

            // The failing order is logged and the run ends as CompletedWithErrors, yet later
            // orders are still handled, as 100000004 turning Void shows.
            Assert.Equal("CompletedWithErrors", LastRun(worker).Result);
            Assert.Contains("An error occurred while trying to process Newegg Order 099999999", LastRun(worker).LogDetails);
            Assert.Equal("Void", Order("100000004").OrderStatusDescription);
        }

        [Fact]
        public void SendTrackingSendsShippedPackagesAndSavesTheOrderStatus()
        {
            // Adds line SPN-999 to order 100000003 and a shipment of it with a tracking number on
            // OrderId 1, so the export has a shipped package to send.
            Sql("INSERT INTO \"NeweggOrderLine\" (\"NeweggOrderId\", \"SellerPartNo\", \"NeweggItemNo\", \"OrderedQty\", \"ShippedQty\", \"UnitPrice\", \"ExtendUnitPrice\","
                + " \"UnitShippingCharge\", \"ExtendShippingCharge\", \"Status\", \"EstimatedEarnings\", \"CreateDate\", \"ModifyDate\")"
                + " VALUES ('100000003', 'SPN-999', '9SIA000999', 1, 0, 1, 1, 0, 0, 1, 1, localtimestamp, localtimestamp);"
                + "INSERT INTO \"OrderShipments\" (\"OrderId\", \"SellerPartNo\", \"QtyShipped\", \"TrackingNo\", \"ShipDate\") VALUES (1, 'SPN-999', 1, '1Z999AA10000000009', '2026-12-09')");
            var worker = Worker("NeweggTrackingExportRenroTix");
            worker.Process();

            Assert.Equal("Completed", LastRun(worker).Result);
            Assert.Equal("Shipped", Order("100000003").OrderStatusDescription);
            // The server records the shipment, and the local order is saved as Shipped.
            Assert.Equal(GetOrderStatusResponse.QueryOrderStatusInfoOrderStatusName.Shipped, StandInStatus("100000003").OrderStatusName);
            // The run stays Completed while a mail names the package by its tracking number.
            Assert.Contains("Package with tracking no 1Z999AA10000000009 failed to save for Newegg Order 100000003", Mails());
        }
    }
}
