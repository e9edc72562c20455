/*
 * Runs the Rakuten order worker on a tab-separated order file copied from stubs/rakuten-orders.txt
 * into the FTP folder, or into the local folder when UseLocalFiles is set. It then checks the run
 * result, the saved RakutenOrders rows, the file's move to the Archive folder and the mails.
 * Failure cases first edit the file text, the task parameters or the schema, before Worker loads
 * the task. Some of them also check that nothing is saved and that the file stays in the FTP
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VaultDbModel;
using Xunit;

namespace VaultProcessor.Tests
{
    public class RakutenTests : Harness
    {
        private static void PutOrderFile(string path, Func<string, string> edit = null)
        {
            // The directory is created first because Harness deletes the local folder before each
            // test.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A null edit leaves the stub text unchanged.
            File.WriteAllText(path, (edit ?? (text => text))(File.ReadAllText(Root + "stubs/rakuten-orders.txt")));
        }

        private static string[] SavedOrders()
        {
            using (var db = new VaultDbContext())
            {
                // Each order becomes "id:line count:total", ordered by id, so a test compares
                // every saved order in one array.
                return db.RakutenOrders.Include(o => o.RakutenOrderLines).OrderBy(o => o.RakutenOrderId)
                    .Select(o => o.RakutenOrderId + ":" + o.RakutenOrderLines.Count + ":" + o.OrderTotal).ToArray();
            }
        }

        [Fact]
        public void GetOrdersReadsTheFtpOrderFileSavesItsOrdersAndDeletesAndArchivesIt()
        {
            PutOrderFile(FtpFolder + "RakutenOrders.txt");
            var worker = Worker("RakutenGetOrdersRenroTix");
            worker.Process();

            var run = LastRun(worker);
            Assert.Equal("Completed", run.Result);
            // The archived copy has the stub's length, so the file was moved whole, and the FTP
            // folder is left empty.
            Assert.Equal(new FileInfo(Root + "stubs/rakuten-orders.txt").Length, new FileInfo(Directory.GetFiles(LocalFolder + "Archive").Single()).Length);
            Assert.Empty(Directory.GetFiles(FtpFolder));
            // FileDate holds the file's date, which a later run compares against to tell whether
            // the FTP file is newer.
            Assert.NotNull(run.FileDate);
            // Two orders: 700000001 with two lines totalling 102.43, and 700000002 with one line
            // at 29.00.
            Assert.Equal(new[] { "700000001:2:102.43", "700000002:1:29.00" }, SavedOrders());
            using (var db = new VaultDbContext())
            {
                var order = db.RakutenOrders.Single(o => o.RakutenOrderId == "700000002");
                // The tuple checks channel 4, the lock, the second address line, shipping method 2
                // and the entry time read from the file.
                Assert.Equal((4, true, "Room 2C", 2, new DateTime(2026, 12, 9, 9, 45, 0)), (order.SalesChannelId, order.LockedForAutomatedProcessing, order.ShipToAddressLine2, order.ShippingMethodId, order.DateEntered));
            }
        }

        [Fact]
        public void GetOrdersFailsAFileWithARequiredFieldLeftEmpty()
        {
            // Blanking the "USB Hub" column leaves a Title field empty, so the whole file is
            // rejected.
            PutOrderFile(FtpFolder + "RakutenOrders.txt", text => text.Replace("\tUSB Hub\t", "\t\t"));
            var worker = Worker("RakutenGetOrdersRenroTix");
            worker.Process();

            var run = LastRun(worker);
            Assert.Equal("Failed", run.Result);
            Assert.Contains("File failed to parse due to the following data issues", run.LogDetails);
            Assert.Contains("required field Title is empty", run.LogDetails);
            Assert.Empty(SavedOrders());
            Assert.Single(Directory.GetFiles(FtpFolder));
        }

        [Fact]
        public void GetOrdersWaitsToRetryWhenTheFtpFileIsNotNewerThanTheLastRun()
        {
            PutOrderFile(FtpFolder + "RakutenOrders.txt");
            var worker = Worker("RakutenGetOrdersRenroTix");
            // A last-run date an hour ahead makes the FTP file look no newer, so the run flags its
            // first retry.
            worker.TaskLastRunFileDate = DateTime.Now.AddHours(1);
            worker.Process();

            var run = LastRun(worker);
            Assert.Equal("FailedNoNewFile", run.Result);
            Assert.Contains("No new File.  Flag to Retry Task.  Retry Attempt = 1", run.LogDetails);
            Assert.Contains("Retry task", run.LogDetails);
            Assert.True(worker.RetryTask);
            Assert.Empty(SavedOrders());
        }

        [Fact]
        public void GetOrdersWithLocalFilesReadsTheLocalOrdersFile()
        {
            PutOrderFile(LocalFolder + "RakutenOrders_local.txt");
            var worker = Worker("RakutenGetOrdersRenroTix");
            // Reads RakutenOrders_local.txt from the local folder instead of the FTP server.
            worker.UseLocalFiles = true;
            worker.Process();

            Assert.Equal(new[] { "700000001:2:102.43", "700000002:1:29.00" }, SavedOrders());
        }

        [Fact]
        public void GetOrdersReadsAnFtpFileListedWithItsYear()
        {
            PutOrderFile(FtpFolder + "RakutenOrders.txt");
            // An old last-write time makes the FTP listing show a year instead of a time of day,
            // the second date form the worker has to parse.
            File.SetLastWriteTime(FtpFolder + "RakutenOrders.txt", new DateTime(2025, 1, 5));
            Worker("RakutenGetOrdersRenroTix").Process();

            Assert.Equal(new[] { "700000001:2:102.43", "700000002:1:29.00" }, SavedOrders());
        }

        [Fact]
        public void GetOrdersCompletesWithErrorsWhenTheSalesChannelCannotBeRead()
        {
            PutOrderFile(FtpFolder + "RakutenOrders.txt");
            // Renaming the table makes the lookup of channel 4 fail; the run finishes with errors
            // and mails the failure.
            Sql("ALTER TABLE \"SalesChannels\" RENAME TO \"OldSalesChannels\"");
            var worker = Worker("RakutenGetOrdersRenroTix");
            worker.Process();

            Assert.Equal("CompletedWithErrors", LastRun(worker).Result);
            Assert.Contains("An error occured while trying to get SalesChannel 4", Mails());
        }

        [Fact]
        public void GetOrdersWithAWrongFtpPasswordFailsAndMailsTheError()
        {
            PutOrderFile(FtpFolder + "RakutenOrders.txt");
            // Changes FtpPassword on every task; 530 is the FTP reply to a failed login, and the
            // run fails before any file is read or moved.
            Sql("UPDATE \"TaskParameters\" SET \"ParamValue\" = 'wrong' WHERE \"ParamName\" = 'FtpPassword'");
            var worker = Worker("RakutenGetOrdersRenroTix");
            worker.Process();

            Assert.Equal("Failed", LastRun(worker).Result);
            Assert.Contains("An error occured while trying to get files from FTP Server", Mails());
            Assert.Contains("(530)", Mails());
            Assert.Empty(SavedOrders());
            Assert.Single(Directory.GetFiles(FtpFolder));
        }
    }
}
