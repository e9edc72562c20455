/*
 * Checks when a worker is due to run and what a run writes for the next load. Task rows are
 * changed with Sql before Worker loads them, then the worker's schedule fields are changed
 * directly, including the private lastStartTime and lastEndTime through Set. TimeToRunAgain is
 * asked after each change, and Process runs are read back through LastRun and the
 * vIntegrationTasks view.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using VaultDbModel;
using VaultProcessor.BLL;
using Xunit;

namespace VaultProcessor.Tests
{
    public class SchedulingTests : Harness
    {
        private static void Set(BaseWorker worker, string field, object value)
        {
            typeof(BaseWorker).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(worker, value);
        }

        [Fact]
        public void DueTaskRunsAndItsRunIsWrittenForTheNextLoad()
        {
            // Every task gets a five-minute interval, so a last run ten minutes ago makes this one
            // due.
            Sql("UPDATE \"Tasks\" SET \"Minutes\" = 5");
            var worker = Worker("NeweggGetOrderStatusesServiceRenroTix");
            worker.TaskLastRunFileDate = DateTime.Now.AddMinutes(-10);
            Assert.True(worker.TimeToRunAgain());

            worker.Process();

            var run = LastRun(worker);
            Assert.Equal("Completed", run.Result);
            // The run row keeps the worker's file date, and the view returns it as LastRunFileDate
            // when the tasks are loaded again.
            Assert.Equal(worker.TaskLastRunFileDate, run.FileDate);
            Assert.Contains("Starting to process NeweggGetOrderStatusesServiceRenroTix", run.LogDetails);
            Assert.Contains("Finished processing NeweggGetOrderStatusesServiceRenroTix", run.LogDetails);
            using (var db = new VaultDbContext())
            {
                Assert.Equal(run.FileDate, db.vIntegrationTasks.Single(t => t.TaskId == worker.TaskId).LastRunFileDate);
            }
        }

        [Fact]
        public void DailyRunIsMarkedCompleteOrRetriedUntilTheSixthAttempt()
        {
            Sql("UPDATE \"Tasks\" SET \"Frequency\" = 'Daily'");
            var statuses = Worker("NeweggGetOrderStatusesServiceRenroTix");
            statuses.Process();
            Assert.Contains("Mark run complete.", LastRun(statuses).LogDetails);
            // A start yesterday, zero minutes and a last run a day ago make the daily task due
            // again after it was marked complete.
            Set(statuses, "lastStartTime", DateTime.Today.AddDays(-1));
            statuses.TaskMinutes = 0;
            statuses.TaskLastRunFileDate = DateTime.Now.AddDays(-1);
            Assert.True(statuses.TimeToRunAgain());

            File.Copy(Root + "stubs/rakuten-orders.txt", FtpFolder + "RakutenOrders.txt");
            var rakuten = Worker("RakutenGetOrdersRenroTix");
            // A last-run date ahead of the FTP file forces a retry, which makes the retry count 1.
            rakuten.TaskLastRunFileDate = DateTime.Now.AddHours(1);
            rakuten.Process();
            Assert.Contains("Retry Task.", LastRun(rakuten).LogDetails);
            Assert.Equal((true, 1), (rakuten.RetryTask, rakuten.RetryAttempts));
            // An end time 65 minutes ago makes the retry due under both Daily and Interval
            // frequency.
            Set(rakuten, "lastEndTime", DateTime.Now.AddMinutes(-65));
            Assert.True(rakuten.TimeToRunAgain());
            rakuten.TaskFrequency = FrequencyType.Interval;
            Assert.True(rakuten.TimeToRunAgain());
            rakuten.TaskFrequency = FrequencyType.Daily;

            // At attempt six the task stops retrying and goes back to its normal schedule,
            // clearing the flag and the count.
            rakuten.RetryAttempts = 6;
            rakuten.Process();
            Assert.Contains("Last retry attempt.  Reset task to run as normally scheduled.", LastRun(rakuten).LogDetails);
            Assert.Equal((false, 0), (rakuten.RetryTask, rakuten.RetryAttempts));
        }
    }
}
