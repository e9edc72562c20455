/*
 * Runs a set of database-configured background tasks from a Windows form and shows their progress.
 * A 30-second timer loads the task list on its first tick and reloads it every 24 hours while no
 * task is busy, then starts each idle worker whose schedule says it is due. Workers report back
 * through BackgroundWorker events, whose handlers route each message to a per-task text box chosen
 * by task name. The Stop and Run buttons change the shared ForceRun and ForceDisable flags on the
 * workers, which the next timer tick acts on, and closing the form is held back while any worker
 * is busy.
 */
using VaultProcessor.BLL;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;

namespace VaultProcessor
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Holds every worker built by LoadApplication; the timer, the buttons, the combo box and
        /// the close check all read this one collection.
        /// </summary>
        private BaseWorkers _workers = new BaseWorkers();
        /// <summary>
        /// Set by the Stop button and cleared on a later timer tick once no worker is busy.
        /// </summary>
        public bool TryingToStop;
        /// <summary>
        /// The 1900 start values make the first elapsed-time checks exceed their 10-minute and
        /// 24-hour thresholds.
        /// </summary>
        private DateTime lastHeartBeat = new DateTime(1900, 1, 1);
        private DateTime lastWorkerLoad = new DateTime(1900, 1, 1);

        public frmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hooks the three BackgroundWorker events of each loaded worker to this form's handlers.
        /// It runs after every reload, and each reload starts from a cleared collection, so each
        /// worker gets its handlers once.
        /// </summary>
        private void LinkWorkersToUI()
        {
            try
            {
                foreach (BaseWorker bgWorker in _workers)
                {
                    bgWorker.Worker.DoWork += bgWorker_DoWork;
                    bgWorker.Worker.ProgressChanged += bgWorker_ProgressChanged;
                    bgWorker.Worker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one "&lt;description&gt; is busy" line per running worker and returns true only
        /// if at least one line was added. If an exception stops the loop, the lines gathered so
        /// far decide the result.
        /// </summary>
        private Boolean AnyWorkerBusy(out string paramList)
        {
            paramList = String.Empty;
            try
            {
                foreach (BaseWorker bgWorker in _workers)
                {
                    if (bgWorker.Worker.IsBusy)
                    {
                        paramList += bgWorker.TaskDescription + " is busy" + Environment.NewLine;
                    }
                }
            }
            catch (Exception e)
            {
                GlobalMethods.SendEmail(e, "FormMain - AnyWorkerBusy",
                                        "");
            }
            return (paramList != String.Empty);
        }

        /// <summary>
        /// Asks busy workers to cancel and sets ForceDisable on every worker, busy or not;
        /// cancellation only takes effect if the worker checks for it.
        /// </summary>
        private void StopTheWorkers()
        {
            try
            {
                foreach (BaseWorker bgWorker in _workers)
                {
                    if (bgWorker.Worker.IsBusy)
                    {
                        bgWorker.Worker.CancelAsync();
                    }
                    bgWorker.ForceDisable = true;
                }
            }
            catch (Exception e)
            {
                GlobalMethods.SendEmail(e, "FormMain - StopTheWorkers",
                                        "");
            }
        }

        /// <summary>
        /// Runs on the worker thread. The timer passes the BaseWorker itself as the argument to
        /// RunWorkerAsync, which is how this shared handler knows which worker to run.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var worker = e.Argument as BaseWorker;
                if (worker != null)
                {
                    // Exceptions from Process are caught here and emailed, so the worker still
                    // completes normally instead of surfacing an error in RunWorkerCompleted.
                    worker.Process();
                }

            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, "FormMain",
                                        "");
            }
        }

        /// <summary>
        /// Runs on the UI thread, so it can write to the text boxes directly.
        /// </summary>
        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                var ts = e.UserState as ThreadStatus;
                if (ts != null)
                {
                    // The per-task box comes from the worker name; unknown names fall back to
                    // txtMsgLog.
                    TextToDisplay(GetReportStatusTextbox(ts.WorkerName), String.Format("{0} {1}", ts.WorkerDescription, ts.Message));
                    // Only start and finish messages are copied to the shared log, keeping that
                    // box to a summary.
                    if (ts.Message.Contains("Starting to process") || ts.Message.Contains("Finished processing"))
                    {
                        TextToDisplay(txtMsgLog, String.Format("{0} {1}", ts.WorkerDescription, ts.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, "FormMain",
                                        "");
            }
        }

        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                var ts = e.UserState as ThreadStatus;
                if (ts != null)
                {
                    TextToDisplay(txtMsgLog, String.Format("{0} {1}", ts.WorkerDescription, ts.Message));
                }
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, "FormMain",
                                        "");
            }
        }

        /// <summary>
        /// The first tick fires 30 seconds after the form loads, and the task list is only loaded
        /// then.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            timer1.Interval = 30000;
            timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Disabling the timer during the tick keeps a slow load or start-up from
                // overlapping the next tick; finally turns it back on.
                timer1.Enabled = false;

                LoadApplication();

                // update heartbeat
                TimeSpan tAppliccationIsOnline = DateTime.Now - lastHeartBeat;
                // The heartbeat time advances at most once every 10 minutes.
                if (tAppliccationIsOnline.TotalMinutes >= 10)
                {
                    lastHeartBeat = DateTime.Now;
                }

                // trying to stop
                String busyList;
                // The stop request counts as finished only once every cancelled worker has stopped
                // running.
                if (TryingToStop
                    && !AnyWorkerBusy(out busyList))
                {
                    TryingToStop = false;
                }

                // start workers
                foreach (BaseWorker bgWorker in _workers)
                {
                    // A worker is started only when idle, because RunWorkerAsync throws if the
                    // worker is already busy; TimeToRunAgain decides whether it is due.
                    if (!bgWorker.Worker.IsBusy && bgWorker.TimeToRunAgain())
                    {
                        // The checkbox is read at every start, so changing it affects the next run
                        // of each worker.
                        bgWorker.UseLocalFiles = chkUseLocalFiles.Checked;
                        bgWorker.Worker.RunWorkerAsync(bgWorker);
                    }
                }
            }
            catch (Exception ex)
            {
                TextToDisplay(txtMsgLog, GlobalMethods.FormatErrorMessage(ex));
                GlobalMethods.SendEmail(ex, "FormMain - TimerTick",
                                        "");
            }
            finally
            {
                timer1.Interval = 30000;
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Workers are disabled here but only cancelled, so running tasks can keep going until they
        /// see the cancellation.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            TextToDisplay(txtMsgLog, String.Format("{0} {1}", "Attempting to stop task(s).", cmbForceTask.Text));
            TryingToStop = true;
            StopTheWorkers();
            SetProcessThreadLabel("None");
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            // "Run All" is the entry inserted at index 0 by PopulateFeedComboBox; choosing it
            // disables everything and then clears both flags on every worker, handing all of them
            // back to their normal schedule on the next tick.
            if (cmbForceTask.Text == "Run All")
            {
                TextToDisplay(txtMsgLog, String.Format("{0} {1}", "Forcing Run of Task: ", cmbForceTask.Text));
                SetProcessThreadLabel(cmbForceTask.Text);
                StopTheWorkers();
                foreach (BaseWorker bgWorker in _workers)
                {
                    bgWorker.ForceRun = false;
                    bgWorker.ForceDisable = false;
                }

            }
            else if (MessageBox.Show("Are you sure you want to stop all threads and only perform " + cmbForceTask.Text + "?", "Force a Run",
                                     MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                TextToDisplay(txtMsgLog, String.Format("{0} {1}", "Forcing Run of Task: ", cmbForceTask.Text));
                SetProcessThreadLabel(cmbForceTask.Text);
                StopTheWorkers();
                // Matching is by description, the same text shown in the combo box; if two tasks
                // share a description, both get ForceRun.
                foreach (BaseWorker bgWorker in _workers)
                {
                    if (cmbForceTask.Text == bgWorker.TaskDescription)
                    {
                        bgWorker.ForceRun = true;
                        bgWorker.ForceDisable = false;
                    }
                    else
                    {
                        bgWorker.ForceRun = false;
                        bgWorker.ForceDisable = true;
                    }
                }

            }
        }

        /// <summary>
        /// Blocks user-initiated closing while workers are busy; for other close reasons it cancels
        /// and disables them and then waits 20 seconds on the UI thread before letting the form
        /// close.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                String busyList;
                if (AnyWorkerBusy(out busyList))
                {
                    CloseReason closeType = e.CloseReason;
                    if (closeType == CloseReason.UserClosing)
                    {
                        MessageBox.Show(busyList + "Cannot close while tasks are processing.  Stop threads first.");
                        e.Cancel = true;
                    }
                    else
                    {
                        StopTheWorkers();
                        System.Threading.Thread.Sleep(20000);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, "FormMain - FormClosing",
                                        "");
            }
        }

        /// <summary>
        /// Reloads when there are no workers, or when at least 24 hours have passed and none is
        /// busy; since the first condition is checked first, an empty list is rebuilt on every tick
        /// even if none of the tasks could be created.
        /// </summary>
        private void LoadApplication()
        {
            TimeSpan tLastLoad = DateTime.Now - lastWorkerLoad;
            String busyList;
            if (_workers.Count == 0
                || (tLastLoad.TotalHours >= 24 && !AnyWorkerBusy(out busyList)))
            {
                TextToDisplay(txtMsgLog, "Loading tasks...");
                // The old workers are dropped before the new ones are built, so a failed load
                // leaves fewer workers rather than a mix of old and new.
                _workers.Clear();
                ClearTextBoxes();
                using (var dc = new VaultDbModel.VaultDbContext())
                {
                    // The query only reads, so change tracking is switched off.
                    dc.Configuration.AutoDetectChangesEnabled = false;
                    // Only active tasks on active entities whose name is in this list are loaded;
                    // the sort runs in memory after ToList and sets the order shown in the combo
                    // box.
                    var allTasks = dc.vIntegrationTasks.Where(t => t.EntityActive == true
                                                          && t.TaskActive == true
                                                    && (t.Name == "AmazonGetOrdersRenroTix"
                                                        || t.Name == "AmazonGetProductCategoriesRenroTix"
                                                        || t.Name == "AmazonGetProductBindingRenroTix"
                                                        || t.Name == "NeweggGetOrdersServiceRenroTix"
                                                        || t.Name == "NeweggGetOrderStatusesServiceRenroTix"
                                                        || t.Name == "NeweggTrackingExportRenroTix"
                                                       || t.Name == "RakutenGetOrdersRenroTix"
                                                       || t.Name == "AutomaticOrderProcessor"
                                                       || t.Name == "NeweggBusinessGetOrdersService"
                                                        || t.Name == "NeweggBusinessGetOrderStatusesService"
                                                        || t.Name == "NeweggBusinessTrackingExport"
                                                        || t.Name == "EtilizeMfgNameXrefFeed"))
                                                      .ToList()
                                                      .OrderBy(t => t.Description);
                    foreach (var objTask in allTasks)
                    {
                        try
                        {
                            // Names the factory does not return a worker for are skipped without
                            // any message.
                            var newBgWorker = WorkerFactory.GetWorker(objTask.Name);
                            if (newBgWorker != null)
                            {
                                newBgWorker.TaskId = objTask.TaskId;
                                newBgWorker.TaskName = objTask.Name;
                                newBgWorker.TaskDescription = objTask.Description;
                                newBgWorker.TaskType = objTask.Type;
                                newBgWorker.TaskIsFtp = objTask.IsFtp;
                                // Frequency must match a FrequencyType member name exactly;
                                // otherwise Enum.Parse throws and the catch below skips just this
                                // task.
                                newBgWorker.TaskFrequency = (FrequencyType)Enum.Parse(typeof(FrequencyType), objTask.Frequency);
                                newBgWorker.TaskMinutes = objTask.Minutes;
                                newBgWorker.TaskLastRunFileDate = objTask.LastRunFileDate;
                                if (objTask.VendorId.HasValue)
                                {
                                    newBgWorker.TaskVendorId = objTask.VendorId.Value;
                                }

                                var allParams = dc.vIntegrationParameters.Where(p => p.TaskId == objTask.TaskId).ToList();
                                foreach (var p in allParams)
                                {
                                    // Each parameter row of the task is copied in by name.
                                    newBgWorker.TaskParams.Add(p.ParamName, p.ParamValue);
                                }

                                newBgWorker.Initialize();
                                _workers.Add(newBgWorker);
                            }
                            // The load time is stamped per task attempted, including skipped ones,
                            // so it stays at 1900 only when the query returns nothing or every
                            // task throws.
                            lastWorkerLoad = DateTime.Now;
                        }
                        catch (Exception ex)
                        {
                            TextToDisplay(txtMsgLog, ex.Message);
                            GlobalMethods.SendEmail(ex, "FormMain - LoadTasks",
                                                    "");
                        }
                    }
                }

                // The combo box and event hookup are rebuilt after the workers so they match the
                // new collection.
                PopulateFeedComboBox();

                LinkWorkersToUI();

                TextToDisplay(txtMsgLog, "Starting timer...");
                timer1.Enabled = true;
                timer1.Interval = 30000;
            }
        }

        private void ClearTextBoxes()
        {
            txtAmazonInventory.Clear();
            txtAmazonCmax.Clear();
            txtNewegg.Clear();
            txtScheduledExports.Clear();
            txtAmazonGetOrders.Clear();
            txtAmazonGetProductCategories.Clear();
            txtAmazonTracking.Clear();
            txtAmazonGetProductBindings.Clear();
            txtNewEggGetOrders.Clear();
            txtNeweggTracking.Clear();
            txtRakutenGetOrders.Clear();
            txtProcessOrders.Clear();
        }

        /// <summary>
        /// Maps a worker name to the text box that shows its progress. Several names can share a
        /// box; for example both Cmax export names go to txtAmazonCmax. Any name not listed goes to
        /// txtMsgLog.
        /// </summary>
        private TextBox GetReportStatusTextbox(string taskName)
        {
            switch (taskName)
            {
                case "AmazonExportAccountA":
                case "AmazonExportAccountB":
                    return txtAmazonInventory;
                case "AmazonExportCmax":
                case "AmazonExportCmax2":
                case "AmazonExportGadzooksCmax":
                    return txtAmazonCmax;
                case "NeweggInventoryExport":
                    return txtNewegg;
                case "ScheduledExports":
                    return txtScheduledExports;
                case "AmazonGetOrdersRenroTix":
                    return txtAmazonGetOrders;
                case "VendorOrdersStatusUpdate":
                    return txtAmazonGetProductCategories;
                case "AmazonTrackingExportAccountA":
                    return txtAmazonTracking;
                case "AmazonGetProductCategoriesRenroTix":
                case "AmazonGetProductCategoriesSyriRex":
                    return txtAmazonGetProductCategories;
                case "AmazonGetProductBindingRenroTix":
                    return txtAmazonGetProductBindings;
                case "NewEggGetOrdersRenroTix":
                case "NeweggGetOrdersServiceRenroTix":
                case "NeweggGetOrderStatusesServiceRenroTix":
                case "NeweggBusinessGetOrdersService":
                case "NeweggBusinessGetOrderStatusesService":
                    return txtNewEggGetOrders;
                case "NeweggTrackingExportRenroTix":
                case "NeweggBusinessTrackingExport":
                    return txtNeweggTracking;
                case "RakutenGetOrdersRenroTix":
                    return txtRakutenGetOrders;
                case "AutomaticOrderProcessor":
                    return txtProcessOrders;
                default:
                    return txtMsgLog;
            }
        }

        /// <summary>
        /// The local-files marker is appended with no separator, so "Run All" with the box ticked
        /// shows "Run AllLocal File(s)".
        /// </summary>
        private void SetProcessThreadLabel(string paramThreadName)
        {
            string workerString = paramThreadName;
            if (chkUseLocalFiles.Checked)
            {
                workerString = workerString + "Local File(s)";
            }
            lblSetToProcess.Text = workerString;
        }

        /// <summary>
        /// Prepends a timestamped line so the newest message is at the top of the box.
        /// </summary>
        private void TextToDisplay(TextBox paramTextBox, string paramMsg)
        {
            try
            {
                string text = Environment.NewLine + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " " + paramMsg + paramTextBox.Text;
                // Cutting from the start keeps the newest text and drops the oldest tail; for
                // example 7,990 existing characters plus a 30-character line give 8,020, and the
                // last 20 characters of the oldest entry are lost.
                if (text.Length > 8000)
                {
                    text = text.Substring(0, 8000);
                }
                paramTextBox.Text = text;
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, "FormMain - TextToDisplay",
                                        paramMsg);
            }
        }

        /// <summary>
        /// Rebuilds the task list from the workers' descriptions, then puts "Run All" at index 0
        /// and selects it so the Run button defaults to returning every worker to its normal
        /// schedule.
        /// </summary>
        private void PopulateFeedComboBox()
        {
            cmbForceTask.Items.Clear();
            foreach (BaseWorker bgWorker in _workers)
            {
                cmbForceTask.Items.Add(bgWorker.TaskDescription);
            }
            cmbForceTask.Items.Insert(0, "Run All");
            cmbForceTask.SelectedIndex = 0;
            SetProcessThreadLabel("Run All");
        }

        /// <summary>
        /// Sends a single test message using the values typed on the TEST tab and shows the outcome
        /// in lblResponse.
        /// </summary>
        private void btnSendEmail_Click(object sender, EventArgs e)
        {
            string myEmail = txtTestEmailTo.Text.Trim();
            string fromEmail = txtTestEmailFrom.Text.Trim();
            string emailServer = txtEmailServer.Text.Trim();
            string userName = txtTestEmailCredUserName.Text.Trim();
            string password = txtTestEmailCredUserPassword.Text.Trim();

            try
            {
                using (MailMessage objEmail = new MailMessage(fromEmail, myEmail, "Test Email - VaultGateway Server",
                                                              "Test Email from Vault Processr/VaultGateway Server"))
                using (var client = new SmtpClient())
                {
                    // With a blank server box, the SmtpClient keeps its default host, which can
                    // come from the application's mail settings.
                    if (!String.IsNullOrEmpty(emailServer))
                    {
                        client.Host = emailServer;
                    }
                    // Credentials are set only when both user name and password are given;
                    // otherwise the client's defaults apply.
                    if (!String.IsNullOrEmpty(userName)
                        && !String.IsNullOrEmpty(password))
                    {
                        client.Credentials = new System.Net.NetworkCredential(userName, password);
                    }

                    client.Send(objEmail);
                    lblResponse.Text = "No errors";
                }
            }
            catch (Exception exception)
            {
                // The full exception text, including the stack trace, is shown so a failed send
                // can be diagnosed from the form.
                lblResponse.Text = "Errors: " + exception.ToString();
            }
        }
    }
}
