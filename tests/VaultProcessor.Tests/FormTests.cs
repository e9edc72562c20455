/*
 * Drives the main window's private handlers by reflection, as clicks and timer ticks would, then
 * checks its log box, labels, combo box, workers and the TaskRuns table. A timer tick loads the
 * tasks. ForceRun chains a tick, the task choice, an armed answer to the confirmation box and Run,
 * then ticks again. Message boxes are answered by a polling timer that must be armed before the
 * click that opens them. WaitForWorkers pumps messages until background work ends, and only then
 * is the database read.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using VaultDbModel;
using VaultProcessor.BLL;
using Xunit;

namespace VaultProcessor.Tests
{
    /// <summary>frmMain itself, under Xvfb: its timer tick, Run, Stop, closing and the TEST tab.</summary>
    public class FormTests : Harness
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own window and
        /// no handler state carries over.
        /// </summary>
        private readonly frmMain form = new frmMain();

        private T Get<T>(string field)
        {
            return Field<T>(form, field);
        }

        /// <summary>
        /// Handlers take (sender, EventArgs), and null fills the sender slot.
        /// </summary>
        private void Click(string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
        }

        private string Log
        {
            get { return Get<TextBox>("txtMsgLog").Text; }
        }

        /// <summary>Answers the next message box with the given button, and tells whether one came.</summary>
        private static Func<bool> Answer(DialogResult answer)
        {
            bool answered = false;
            // A Windows Forms timer ticks on the UI thread, also inside a message box's modal
            // loop, so it can reach the box while the click that opened it is still blocked.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // The message box shows up as an open form other than frmMain; setting its
                // DialogResult closes it and lets the blocked click return.
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is frmMain));
                if (box != null)
                {
                    // Stopping on the first box keeps a later box from being answered by the same
                    // timer.
                    timer.Stop();
                    answered = true;
                    box.DialogResult = answer;
                }
            };
            timer.Start();
            // Read after the click returns; false means no box appeared while the timer ran.
            return () => answered;
        }

        /// <summary>Runs the window's messages until no worker is busy.</summary>
        private void WaitForWorkers()
        {
            // Capped at 30 seconds, so a stuck worker ends the wait and the test's own asserts
            // then decide.
            var until = DateTime.Now.AddSeconds(30);
            while (Get<BaseWorkers>("_workers").Any(w => w.Worker.IsBusy) && DateTime.Now < until)
            {
                // Work posted back to this thread, such as a worker finishing, only runs while
                // messages are pumped.
                Application.DoEvents();
            }
        }

        private void ForceRun(string taskDescription)
        {
            // The first tick fills cmbForceTask; selecting before it would find no items.
            Click("timer1_Tick");
            Get<ComboBox>("cmbForceTask").SelectedItem = taskDescription;
            // Armed before the click, because btnRun_Click blocks in its confirmation box until it
            // is answered.
            var answered = Answer(DialogResult.Yes);
            Click("btnRun_Click");
            Assert.True(answered());
            // The second tick starts the forced worker.
            Click("timer1_Tick");
        }

        [Fact]
        public void TimerTickLoadsTheTasks()
        {
            Click("timer1_Tick");

            Assert.Contains("Loading tasks...", Log);
            Assert.Contains("Starting timer...", Log);
            // The AutomaticOrderProcessor row has no worker, so it is logged and left out of the
            // list below: "Run All" followed by seven task descriptions.
            Assert.Contains("No mapping is defined for: AutomaticOrderProcessor in the Worker Factory.  Task will not be performed.", Log);
            Assert.Equal(new[] { "Run All", "Amazon Get Orders", "Amazon Get Product Bindings", "Amazon Get Product Categories", "Newegg Get Order Statuses",
                                 "Newegg Get Orders", "Newegg Tracking Export", "Rakuten Get Orders" },
                         Get<ComboBox>("cmbForceTask").Items.Cast<string>());
            // A tick on its own writes no run row.
            Assert.Empty(new VaultDbContext().TaskRuns);
        }

        [Fact]
        public void RunForcesOnlyTheChosenTaskAndRunAllPutsAllBackOnSchedule()
        {
            ForceRun("Newegg Get Order Statuses");
            WaitForWorkers();

            Assert.Contains("Forcing Run of Task:  Newegg Get Order Statuses", Log);
            Assert.Contains("Newegg Get Order Statuses (", Get<TextBox>("txtNewEggGetOrders").Text);
            // Only the chosen task ran, with one run row for task 5, and each of the other six
            // workers was force-disabled.
            Assert.Equal(new[] { 5 }, new VaultDbContext().TaskRuns.Select(r => r.TaskId));
            Assert.Equal(6, Get<BaseWorkers>("_workers").Count(w => w.ForceDisable));

            // No answer is armed here, so choosing Run All must go through without a message box;
            // it clears both flags on every worker.
            Get<ComboBox>("cmbForceTask").SelectedItem = "Run All";
            Click("btnRun_Click");
            Assert.All(Get<BaseWorkers>("_workers"), w => Assert.False(w.ForceDisable || w.ForceRun));
            Assert.Equal("Run All", Get<Label>("lblSetToProcess").Text);
        }

        [Fact]
        public void StopCancelsTheBusyWorkerAndDisablesAll()
        {
            ForceRun("Amazon Get Product Categories");
            // Stop comes right after the forced tick, while the worker is still busy, so its
            // single run row ends as Cancelled.
            Click("btnStop_Click");
            WaitForWorkers();

            Assert.Equal("Cancelled", new VaultDbContext().TaskRuns.Single().Result);
            Assert.All(Get<BaseWorkers>("_workers"), w => Assert.True(w.ForceDisable));
            Assert.Equal("None", Get<Label>("lblSetToProcess").Text);
        }

        [Fact]
        public void ClosingIsRefusedWhileATaskIsBusy()
        {
            // Showing the form gives Close a window to close, so the form's closing handling runs.
            form.Show();
            ForceRun("Amazon Get Product Categories");
            // OK answers the box that refuses the close while the worker is busy.
            var answered = Answer(DialogResult.OK);
            form.Close();

            Assert.True(answered());
            Assert.False(form.IsDisposed);
            // Once no worker is busy, a second Close goes through and disposes the form.
            WaitForWorkers();
            form.Close();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void SendEmailSendsATestMail()
        {
            Get<TextBox>("txtTestEmailFrom").Text = "tester@vault.example";
            Get<TextBox>("txtTestEmailTo").Text = "ops@vault.example";
            Get<TextBox>("txtEmailServer").Text = "127.0.0.1";
            Click("btnSendEmail_Click");

            Assert.Equal("No errors", Get<Label>("lblResponse").Text);
            Assert.Contains("Subject: Test Email - VaultGateway Server", Mails());

            // .invalid is a reserved top-level domain, so the host never resolves and the error is
            // reported in lblResponse.
            Get<TextBox>("txtEmailServer").Text = "no-such-mailhost.invalid";
            Click("btnSendEmail_Click");
            Assert.StartsWith("Errors: ", Get<Label>("lblResponse").Text);

            // An empty recipient also ends in the error text rather than an exception out of the
            // handler.
            Get<TextBox>("txtTestEmailTo").Text = "";
            Click("btnSendEmail_Click");
            Assert.StartsWith("Errors: ", Get<Label>("lblResponse").Text);
        }
    }
}
