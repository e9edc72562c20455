/*
 * Defines the abstract base for scheduled tasks: TimeToRunAgain decides whether a daily or
 * interval task is due, and Process runs it. Initialize must be called first; it creates the
 * BackgroundWorker used for progress reports, and it marks a daily task done for today if its
 * start minute has already passed. Process reloads the task row, calls the subclass DoWork, and
 * then uses TaskStatus to set the run-complete flags and retry fields that the next TimeToRunAgain
 * call reads. ReportStatus adds timestamped lines to a per-run log and forwards progress through
 * the BackgroundWorker. LogTaskRun saves that log, with the start and end times, as a TaskRuns
 * row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.ObjectModel;
using VaultDbModel;
using Calvino.EnterpriseLibrary;

namespace VaultProcessor.BLL
{
    public abstract class BaseWorker 
    {
        /// <summary>
        /// Returns lastStartTime. It is set at construction and again at the start of each Process
        /// call, and interval timing in TimeToRunAgain is measured from it.
        /// </summary>
        public DateTime RunStartTime { get { return lastStartTime; } }
        /// <summary>
        /// Null until Initialize runs. TimeToRunAgain checks IsBusy on it.
        /// </summary>
        internal BackgroundWorker Worker { get { return bgWorker; } }

        /// <summary>
        /// Key used both to reload the Tasks row in Process and to tag the TaskRuns row written by
        /// LogTaskRun.
        /// </summary>
        public int TaskId;
        public string TaskName = string.Empty;
        public string TaskDescription = string.Empty;
        public string TaskType = string.Empty;
        public bool TaskActive = true;
        public bool TaskIsFtp;
        /// <summary>
        /// When set, daily tasks and interval tasks with zero elapsed minutes measure elapsed time
        /// from this date instead of from now. It is also stored as FileDate in the run log.
        /// </summary>
        public DateTime? TaskLastRunFileDate;
        /// <summary>
        /// With RetryAttempts below 6, this makes TimeToRunAgain rerun the task 20 minutes after
        /// its last end instead of on its schedule. Process clears both fields once the task
        /// completes or stops retrying.
        /// </summary>
        public bool RetryTask;
        public int RetryAttempts;
        /// <summary>
        /// Daily tasks use this as a minute of the day (hour*60+minute), e.g. 390 means 06:30, and
        /// also as the minimum minutes since TaskLastRunFileDate. Interval tasks use it as the
        /// number of minutes between runs.
        /// </summary>
        public int TaskMinutes;
        public int TaskVendorId;
        /// <summary>
        /// Process resets this before DoWork and reads it afterwards. Only Completed or
        /// CompletedWithErrors count as a finished run.
        /// </summary>
        public FeedTaskStatus TaskStatus;
        /// <summary>
        /// Makes TimeToRunAgain return true unless ForceDisable is set. It also skips the
        /// completion bookkeeping in Process, which clears it at the end of the run.
        /// </summary>
        public bool ForceRun;
        /// <summary>
        /// Checked first in TimeToRunAgain, so it overrides ForceRun and every schedule rule.
        /// </summary>
        public bool ForceDisable;
        public bool UseLocalFiles;

        public FrequencyType TaskFrequency;
       
        public Dictionary<string, string> TaskParams = new Dictionary<string, string>();

        private ThreadStatus status = new ThreadStatus();

        private BackgroundWorker bgWorker;
        /// <summary>
        /// This function contains the task specific code that needs to be executed
        /// when the timer expires.
        /// </summary>
        public abstract void DoWork();

        /// <summary>
        /// Set once by Initialize. Process and TimeToRunAgain throw when it is false.
        /// </summary>
        private bool initialized;
        private DateTime lastStartTime;
        private DateTime lastEndTime;
        private DateTime lastUpdateTime;
        /// <summary>
        /// True once today's daily run has finished or given up. TimeToRunAgain clears it when
        /// lastStartTime falls on an earlier calendar date.
        /// </summary>
        private bool dailyRunComplete;
        /// <summary>
        /// True after an interval run ends. It is cleared once more than TaskMinutes whole minutes
        /// have passed since lastStartTime.
        /// </summary>
        private bool intervalRunComplete;
        public  DateTime LastRunDate;

        /// <summary>
        /// Text log for one run. It is recreated at the start of each Process call and written by
        /// LogTaskRun.
        /// </summary>
        private StringBuilder runDetails;

        public BaseWorker()
        {
            // Until the first run, interval elapsed time in TimeToRunAgain is measured from
            // construction.
            this.lastStartTime = DateTime.Now;
        }

        public void Initialize()
        {

            // Repeated calls do nothing, so the BackgroundWorker is created only once.
            if (!this.initialized)
            {
                this.bgWorker = new BackgroundWorker();
                this.bgWorker.WorkerSupportsCancellation = true;
                // ReportStatus calls ReportProgress, which throws unless this flag is set.
                this.bgWorker.WorkerReportsProgress = true;
               
                if (this.TaskFrequency == FrequencyType.Daily)
                {
                    // Example: with TaskMinutes 390 (06:30), initializing at 07:00 gives 420 >
                    // 390. Today's run then counts as done, and the task first runs the next day.
                    // At exactly 06:30 the values are equal, so the task stays due today.
                    if(DateTime.Now.Minute + DateTime.Now.Hour * 60 > TaskMinutes)
                    {
                        dailyRunComplete = true;
                    }
                    
                }
               
                this.initialized = true;
            }
        }

        public void Process()
        {
            //  NEED TO PULL BACK AND RECHECK THE TASK INFORMATION
            //  USER MAY HAVE CHANGED TASK VALUES SINCE LAST RUN.

            VaultDbContext ctx = new VaultDbContext();
            // Reloads the row so that values changed since the last run are seen.
            var query = from t in ctx.Tasks
                        where t.TaskId == TaskId
                        select t;

            VaultDbModel.Task PTask = query.FirstOrDefault();
            ctx.Dispose();
            // When the row is missing, the run is logged as finished without calling DoWork or
            // changing the completion flags.
            if(PTask == null)
            {
                ReportStatus(0, "Task is inactive " + this.TaskName); 
                lastEndTime = DateTime.Now;
                ReportStatus(100, "Finished processing " + this.TaskName);
                LogTaskRun();   
                return;
            }

            TaskActive = PTask.Active;

            if (!this.initialized)
            {
                throw new Exception("Not initialized");
            }

            // Fresh times, a new runDetails and a reset status make the logged values describe
            // only this run.
            this.lastStartTime = DateTime.Now;
            this.lastUpdateTime = DateTime.Now;
            runDetails = new StringBuilder();
            TaskStatus = FeedTaskStatus.Unkown;

            try
            {
                this.ReportStatus(0, "Starting to process " + this.TaskName);
                this.DoWork();
            }
            catch (Exception ex)
            {
                // Exceptions from DoWork are mailed and not rethrown. The finally block then still
                // runs, and a status left at Unkown counts as not completed.
                GlobalMethods.SendEmail(ex, this.TaskDescription + " - Process: " + this.TaskDescription  ,"");
            }
            finally
            {
                // Record that the task has been completed for the day
                if(!ForceRun)
                {
                    // A completed run closes the day and clears retries. A failed run with
                    // RetryTask set and fewer than 6 attempts leaves the day open for a retry 20
                    // minutes later. Otherwise the day is closed and any retry state is reset.
                    if(TaskFrequency == FrequencyType.Daily )
                    {
                        if(TaskStatus == FeedTaskStatus.Completed || TaskStatus == FeedTaskStatus.CompletedWithErrors)
                        {
                            dailyRunComplete = true;
                            RetryTask = false;
                            RetryAttempts = 0;

                            ReportStatus(0, "Mark run complete.");
                        }
                        else
                        {
                            if(RetryTask && RetryAttempts < 6)
                            {
                                ReportStatus(0, "Retry Task.");
                                dailyRunComplete = false;
                            }
                            else
                            {
                                dailyRunComplete = true;    
                                if(RetryAttempts > 0)
                                {
                                    RetryTask = false;                                 
                                    RetryAttempts = 0;
                                    ReportStatus(0, "Last retry attempt.  Reset task to run as normally scheduled.");
                                }
                            } 
                        }
                        
                   }
                }

                // Record that the task has been completed for the interval
                if (!ForceRun)
                {
                    // Same rules as the daily block, applied to the interval flag.
                    if (TaskFrequency == FrequencyType.Interval)
                    {
                        if (TaskStatus == FeedTaskStatus.Completed || TaskStatus == FeedTaskStatus.CompletedWithErrors)
                        {
                            intervalRunComplete = true;
                            RetryTask = false;
                            RetryAttempts = 0;

                            ReportStatus(0, "Mark run complete.");
                        }
                        else
                        {
                            if (RetryTask && RetryAttempts < 6)
                            {
                                intervalRunComplete = false;
                                ReportStatus(0, "Retry task");
                            }
                            else
                            {
                                intervalRunComplete = true;
                                if (RetryAttempts > 0)
                                {
                                    ReportStatus(0, "Last retry attempt.  Reset task to run as normally scheduled.");
                                    RetryTask = false; 
                                    RetryAttempts = 0;   
                                }
                            }
                        }

                    }
                }

                // Clearing the flag here makes a forced run happen only once, so the next poll
                // returns to normal scheduling.
                if (ForceRun)
                {
                    ForceRun = false;
                }
                
                // The 20-minute retry delay in TimeToRunAgain is measured from this end time.
                lastEndTime = DateTime.Now;
                ReportStatus(100, "Finished processing " + this.TaskName);
                LogTaskRun();
            }

        }

        /// <summary>
        /// See if any work for this task should be scheduled.
        /// This method is called by the task manager based on a timer.
        /// </summary>
        internal bool TimeToRunAgain()
        {
            if (!initialized)
            {
                throw new Exception("Not initialized");
            }

            // ForceDisable is checked before ForceRun so that disabling wins. ForceRun is checked
            // before IsBusy, so a forced task reports due even while the worker is busy.
            if(ForceDisable)
            {
                return false;   
            }

            if(ForceRun )
            {
                return true;
            }

            if (Worker.IsBusy)
            {
                return false;
            }

            // Return true if the timer has expired and if the background worker is not busy.
            bool execute = false;

           // Minutes since midnight, the same scale as TaskMinutes for daily tasks; 14:05 gives
           // 845.
           int nowTime = DateTime.Now.Hour * 60 + DateTime.Now.Minute;

           var elapsed = DateTime.Now - lastStartTime;
           // The cast truncates, e.g. 59.9 minutes gives 59.
           int elapseMinutes = (int)elapsed.TotalMinutes;

            // A closed day is reopened at the first poll on a later calendar date than the last
            // start.
            if(TaskFrequency == FrequencyType.Daily & dailyRunComplete)
            {
                if(this.lastStartTime.Date < DateTime.Now.Date)
                {
                    ReportStatus(0, "Daily Task last start time (" + lastStartTime.Hour.ToString() + ") earlier than now. Reset DailyRunComplete flag");
                    this.dailyRunComplete = false;
                }
            }

            // The comparison is strict: with TaskMinutes 60, a run started at 10:00 reopens at
            // 11:01, when elapseMinutes is 61.
            if(TaskFrequency == FrequencyType.Interval && this.intervalRunComplete && elapseMinutes > TaskMinutes)
            {
                ReportStatus(0, "Interval Task. Elapse Minutes (" + elapseMinutes.ToString() + ") greater than TaskMinutes (" + TaskMinutes.ToString() + "). Reset IntervalRunComplete flag");
                this.intervalRunComplete = false;
            }
            
            //  DAILY RUN TASK
            if((TaskFrequency == FrequencyType.Daily) && !dailyRunComplete)
            {
                // The retry path ignores the time of day and returns true once at least 20 minutes
                // have passed since lastEndTime.
                if(RetryTask && RetryAttempts < 6)
                {
                    elapsed = DateTime.Now - lastEndTime;
                    if(elapsed.TotalMinutes >= 20)
                    {
                        ReportStatus(0,"Daily Run Complete = FALSE.  Retry Attempt: " + RetryAttempts.ToString());
                        return true;
                    }
                }
                else
                {
                    // Example: TaskMinutes 390 and a file date at 06:00 yesterday. At 06:30 today
                    // nowTime is 390, elapsed is about 1470 minutes, and the task runs. When
                    // TaskLastRunFileDate is null, t1 is now, so the check passes only when
                    // TaskMinutes is zero or less.
                    if(!RetryTask && nowTime >= TaskMinutes)
                    {
                        DateTime t1 = TaskLastRunFileDate.HasValue ? TaskLastRunFileDate.Value : DateTime.Now;
                        elapsed = DateTime.Now - t1;

                        if(elapsed.TotalMinutes >= TaskMinutes)
                        {
                            ReportStatus(0, "Daily Run Complete = FALSE.  Task Last Run File Date (" + TaskLastRunFileDate.ToString() + ") Total Minutes (" + elapsed.TotalMinutes.ToString() + ") >= TaskMinutes (" + TaskMinutes.ToString() + "). Run Task.");
                            return true;
                        }
                    }
                }
            }


           // INTERVAL RUNNING TASK
            if ((TaskFrequency == FrequencyType.Interval) && !intervalRunComplete)
            {
                if (RetryTask && RetryAttempts < 6)
                {
                    elapsed = DateTime.Now - lastEndTime;
                    if (elapsed.TotalMinutes >= 20)
                    {
                        ReportStatus(0, "Interval Run Complete = FALSE.  Retry Attempt: " + RetryAttempts.ToString());
                        return true;
                    }
                }
                else
                {
                    if (!RetryTask)
                    {
                        // Zero means less than a whole minute since lastStartTime, e.g. within the
                        // first minute after construction. In that case the file date decides.
                        if(elapseMinutes == 0)
                        {
                            DateTime t1 = TaskLastRunFileDate.HasValue ? TaskLastRunFileDate.Value : DateTime.Now;
                            elapsed = DateTime.Now - t1;

                            if (elapsed.TotalMinutes >= TaskMinutes)
                            {
                                ReportStatus(0, "Interval Run Complete = FALSE.  Elapse Minutes = 0.  Task Last Run File Date (" + TaskLastRunFileDate.ToString() + ") Total Minutes (" + elapsed.TotalMinutes.ToString() + ") >= TaskMinutes (" + TaskMinutes.ToString() + "). Run Task.");
                                return true;
                            }

                        }
                        else
                        {
                            // Otherwise the task is due once more than TaskMinutes whole minutes
                            // have passed since lastStartTime.
                            if(elapseMinutes > TaskMinutes)
                            {
                                ReportStatus(0, "Interval Run Complete = FALSE. Elapsed Minutes (" + elapseMinutes.ToString() + ") > TaskMinutes(" + TaskMinutes.ToString() + "). Run Task."); 
                                return true;
                            }
                            
                        }
                        
                    }
                }
            }

            // Reaching this line means no rule above found the task due, and execute is still
            // false.
            return execute;
        }

        /// <summary>
        /// Adds one TaskRuns row per Process call, including the missing-row path. A failed save is
        /// mailed together with the run details and is not thrown.
        /// </summary>
        private void LogTaskRun()
        {
            try
            {
                using (VaultDbContext ctx = new VaultDbContext())
                {
                    // Result stores the enum name of TaskStatus.
                    ctx.TaskRuns.Add(new TaskRun()
                        {
                            CreateDate = DateTime.Now,
                            TaskId = TaskId,
                            StartDate = lastStartTime,
                            EndDate = lastEndTime,
                            FileDate = TaskLastRunFileDate,
                            Result = this.TaskStatus.ToString(),
                            LogDetails = runDetails.ToString()
                        });

                    ctx.SaveChanges();
                }
            }
            catch(Exception ex)
            {
                GlobalMethods.SendEmail(ex, this.TaskDescription + " - LogTaskRun: " , "Details: " + runDetails);
            }
        }
        
        /// <summary>
        /// This method should be called by the registered tasks to report its status.  
        /// </summary>
        /// <param name="paramPercentComplete"></param>
        /// <param name="paramMessage"></param>
        public void ReportStatus(int paramPercentComplete, string paramMessage)
        {
            // Every failure here is caught and ignored, including a null bgWorker before
            // Initialize, so reporting does not stop a task. The log line is appended before
            // ReportProgress, so the text is kept even if progress reporting fails.
            try
            {
                ThreadStatus status = new ThreadStatus();

                this.lastUpdateTime = DateTime.Now;

                if(this.runDetails == null)
                {
                    this.runDetails = new StringBuilder();
                }
                // Each line reads "<short date> <short time> - message".
                runDetails.AppendLine(lastUpdateTime.ToShortDateString() + " " + lastUpdateTime.ToShortTimeString() + " - " + paramMessage);
               
                status.WorkerDescription = this.TaskDescription;
                status.WorkerName = this.TaskName;
                // Puts the managed thread id in front of the message so that reports from
                // different threads can be told apart.
                status.Message = string.Format("({0}) {1}", Thread.CurrentThread.ManagedThreadId, paramMessage);

                // Sends 0 for intermediate messages and 100 for the final "Finished processing"
                // message.
                this.bgWorker.ReportProgress(paramPercentComplete, status);

                // Each report pauses the calling thread for 50 ms, so a run makes at least that
                // many milliseconds of delay per message.
                Thread.Sleep(50);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            
        }
    }

    /// <summary>
    /// A Collection of BaseWorker with no added members.
    /// </summary>
    public class BaseWorkers : Collection<BaseWorker>
    {

    }


}
