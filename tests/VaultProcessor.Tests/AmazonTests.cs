/*
 * Runs the Amazon integration workers end to end against the Vault database and checks what they
 * leave behind. A test may first change the database with raw PostgreSQL through Sql, then builds
 * a worker for a named task, calls Process, and reads the run's result and log through LastRun,
 * the rows through a fresh VaultDbContext and sent mail through Mails. Several tests run the same
 * task twice, so the second run meets the rows and errors left by the first.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VaultDbModel;
using VaultProcessor.BLL;
using Xunit;

namespace VaultProcessor.Tests
{
    public class AmazonTests : Harness
    {
        [Fact]
        public void GetOrdersSavesTheOrdersUpdatedInTheWindowWithTheirItems()
        {
            var worker = Worker("AmazonGetOrdersRenroTix");
            worker.Process();

            Assert.Equal("Completed", LastRun(worker).Result);
            using (var db = new VaultDbContext())
            {
                var orders = db.AmazonOrders.Include(o => o.AmazonOrderLines).OrderBy(o => o.AmazonOrderId).ToList();
                Assert.Equal(new[] { "112-0000001-0000001", "112-0000002-0000002", "112-0000003-0000003" }, orders.Select(o => o.AmazonOrderId));
                Assert.Equal(new[] { 3, 1, 1 }, orders.Select(o => o.AmazonOrderLines.Count));
                var first = orders[0];
                Assert.Equal((1, true, "Unshipped", "Austin", 54.97m), (first.SalesChannelId, first.LockedForAutomatedProcessing, first.OrderStatus, first.ShipToCity, first.OrderTotal));
                var line = first.AmazonOrderLines.Single(l => l.OrderItemId == "50000000000001");
                Assert.Equal(("B000000001", 2, 39.98m, 4.99m), (line.ASIN, line.QuantityOrdered, line.ItemPrice, line.ShippingPrice));
                Assert.Equal((2, false), (orders[1].SalesChannelId, orders[1].LockedForAutomatedProcessing));
            }
        }

        [Fact]
        public void GetOrdersLeavesAnUnchangedOrderAloneAndUpdatesAChangedOne()
        {
            Worker("AmazonGetOrdersRenroTix").Process();
            // Changes one stored order so it no longer matches what Amazon returns; the second run
            // must update only that one (ModifyDate set, status back to Unshipped, three lines,
            // not six) and leave the others with a null ModifyDate.
            Sql("UPDATE \"AmazonOrders\" SET \"OrderStatus\" = 'Pending' WHERE \"AmazonOrderId\" = '112-0000001-0000001'");
            var worker = Worker("AmazonGetOrdersRenroTix");
            // Moved back 12 hours before the second Process; the checks below rely on that run
            // seeing the same orders again.
            worker.TaskLastRunFileDate = System.DateTime.Now.AddHours(-12);
            worker.Process();

            using (var db = new VaultDbContext())
            {
                var orders = db.AmazonOrders.Include(o => o.AmazonOrderLines).OrderBy(o => o.AmazonOrderId).ToList();
                Assert.Equal("Unshipped", orders[0].OrderStatus);
                Assert.NotNull(orders[0].ModifyDate);
                Assert.Equal(3, orders[0].AmazonOrderLines.Count);
                Assert.All(orders.Skip(1), o => Assert.Null(o.ModifyDate));
            }
        }

        [Fact]
        public void GetOrdersFailsWhenAnOrderCannotBeSavedAndFetchesItAgainOnTheNextRun()
        {
            // The CHECK constraint makes saving the second order fail, which must fail the whole
            // run; after the constraint is dropped, a fresh worker must store all three orders, so
            // the failed run has to leave that order fetchable again.
            Sql("ALTER TABLE \"AmazonOrders\" ADD CONSTRAINT refused CHECK (\"AmazonOrderId\" <> '112-0000002-0000002')");
            var worker = Worker("AmazonGetOrdersRenroTix");
            worker.Process();
            Assert.Equal("Failed", LastRun(worker).Result);

            Sql("ALTER TABLE \"AmazonOrders\" DROP CONSTRAINT refused");
            Worker("AmazonGetOrdersRenroTix").Process();
            using (var db = new VaultDbContext())
            {
                Assert.Equal(3, db.AmazonOrders.Count());
            }
        }

        [Fact]
        public void GetOrdersWithAWrongKeyFailsAndLogsAmazonsError()
        {
            // A wrong secret key must come back as Amazon's SignatureDoesNotMatch error, which
            // must fail the run, save no orders, be stored once in AmazonWebServiceErrors and
            // appear in a mail.
            Sql("UPDATE \"TaskParameters\" SET \"ParamValue\" = 'wrong' WHERE \"ParamName\" = 'SecretAccessKey'");
            var worker = Worker("AmazonGetOrdersRenroTix");
            worker.Process();

            Assert.Equal("Failed", LastRun(worker).Result);
            using (var db = new VaultDbContext())
            {
                Assert.Empty(db.AmazonOrders);
                Assert.Equal("SignatureDoesNotMatch", db.AmazonWebServiceErrors.Single().ErrorCode);
            }
            Assert.Contains("SignatureDoesNotMatch", Mails());
        }

        [Fact]
        public void GetProductCategoriesStoresEachAsinsCategoryAndReportsAnUnknownAsin()
        {
            var worker = Worker("AmazonGetProductCategoriesRenroTix");
            worker.Process();

            var run = LastRun(worker);
            // The unknown ASIN B000000099 takes the categories worker's non-quota Amazon error
            // path, whose status line is checked next and whose flag makes the run
            // CompletedWithErrors rather than Failed; only the two known ASINs get rows.
            Assert.Equal("CompletedWithErrors", run.Result);
            Assert.Contains("An Amazon error occurred for ASIN B000000099: InvalidParameterValue", run.LogDetails);
            using (var db = new VaultDbContext())
            {
                var categories = db.MarketplaceProductCategories.OrderBy(c => c.MarketplaceSku).ToList();
                Assert.Equal(new[] { "B000000001", "B000000002" }, categories.Select(c => c.MarketplaceSku));
                Assert.Equal(("3839", "Programming Languages", "5", 1), (categories[0].CategoryId, categories[0].CategoryName, categories[0].ParentCategoryId, categories[0].MarketplaceId));
            }
        }

        [Fact]
        public void GetProductCategoriesUpdatesAChangedCategory()
        {
            // Seeds a stored row for marketplace 1 with different values and no parent id, so the
            // worker takes its Modified path; ModifyDate then gets the run's time, later than the
            // seeded CreateDate that the update keeps.
            Sql("INSERT INTO \"MarketplaceProductCategories\" (\"MarketplaceId\", \"MarketplaceSku\", \"CategoryId\", \"CategoryName\", \"CreateDate\", \"ModifyDate\")"
                + " VALUES (1, 'B000000002', '1', 'Old', '2026-01-01', '2026-01-01')");
            Worker("AmazonGetProductCategoriesRenroTix").Process();

            using (var db = new VaultDbContext())
            {
                var category = db.MarketplaceProductCategories.Single(c => c.MarketplaceSku == "B000000002");
                Assert.Equal(("172463", "Cables", "172282"), (category.CategoryId, category.CategoryName, category.ParentCategoryId));
                Assert.True(category.ModifyDate > category.CreateDate);
            }
        }

        [Fact]
        public void GetProductBindingsKeepsEachAsinsBindingAndRecordsErrors()
        {
            // Seeds binding 100 as the active binding of B000000001; after the run, B000000001
            // must be active on another binding and the old cross-reference must be inactive
            // rather than deleted.
            Sql("INSERT INTO \"MarketplaceBindings\" VALUES (100, 1, 'Hardcover', 'Book', 'ABIS_BOOK', '2026-01-01', '2026-01-01');"
                + "INSERT INTO \"MarketplaceSkuBindingXrefs\" (\"MarketplaceId\", \"MarketplaceSku\", \"MarketplaceBindingId\", \"Active\", \"CreateDate\", \"ModifyDate\")"
                + " VALUES (1, 'B000000001', 100, true, '2026-01-01', '2026-01-01')");
            var worker = Worker("AmazonGetProductBindingRenroTix");
            worker.Process();

            Assert.Equal("Completed", LastRun(worker).Result);
            using (var db = new VaultDbContext())
            {
                var active = db.MarketplaceSkuBindingXrefs.Where(x => x.Active).OrderBy(x => x.MarketplaceSku)
                    .Join(db.MarketplaceBindings, x => x.MarketplaceBindingId, b => b.MarketplaceBindingId, (x, b) => x.MarketplaceSku + " " + b.BindingName + "/" + b.BindingGroup + "/" + b.BindingType);
                Assert.Equal(new[] { "B000000001 Paperback/Book/ABIS_BOOK", "B000000002 Electronics/CE/CABLE_OR_ADAPTER" }, active);
                Assert.False(db.MarketplaceSkuBindingXrefs.Single(x => x.MarketplaceBindingId == 100).Active);
                Assert.Contains("Invalid ASIN identifier B000000099", db.MarketplaceSkuBindingErrors.Single().Error);
                // A single failure for B000000099 records an error row but leaves its parent
                // cross-reference active; compare the four-failure test below.
                Assert.True(db.MarketplaceProductParentXrefs.Single(x => x.MarketplaceSku == "B000000099").Active);
            }
        }

        [Fact]
        public void GetProductBindingsMailsAnAsinWhoseBindingsCannotBeReadAndGoesOn()
        {
            // Denying reads of MarketplaceSkuBindingXrefs makes the per-ASIN lookup fail; the run
            // must mail that ASIN, go on, and end CompletedWithErrors without the mail for a
            // failure of the whole process.
            Sql("REVOKE SELECT ON \"MarketplaceSkuBindingXrefs\" FROM vault");
            var worker = Worker("AmazonGetProductBindingRenroTix");
            worker.Process();

            Assert.Equal("CompletedWithErrors", LastRun(worker).Result);
            Assert.Contains("An error occurred while attempting to GetActiveMarketplaceSkuBindingXref for B000000002", Mails());
            Assert.DoesNotContain("An error occurred while attempting to process MarketplaceProductBindings", Mails());
        }

        [Fact]
        public void GetProductBindingsInactivatesAnAsinFailingFourTimesADay()
        {
            // Seeds four earlier errors for B000000099, one, two, three and four hours old (one
            // per generate_series value), so this run's failure for it comes on top of them.
            Sql("INSERT INTO \"MarketplaceSkuBindingErrors\" (\"MarketplaceId\", \"MarketplaceSku\", \"Error\", \"CreateDate\")"
                + " SELECT 1, 'B000000099', 'Invalid', localtimestamp - n * interval '1 hour' FROM generate_series(1, 4) n");
            Worker("AmazonGetProductBindingRenroTix").Process();

            using (var db = new VaultDbContext())
            {
                var xrefs = db.MarketplaceProductParentXrefs.OrderBy(x => x.MarketplaceSku).ToList();
                // Ordered by ASIN, the third cross-reference is B000000099's, the only one
                // expected inactive, with ModifyUser 0.
                Assert.Equal(new[] { true, true, false }, xrefs.Select(x => x.Active));
                Assert.Equal(0, xrefs[2].ModifyUser);
            }
        }
    }
}
