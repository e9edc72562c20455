using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Npgsql;
using VaultDbModel;
using VaultProcessor.BLL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VaultProcessor.Tests
{
    /// <summary>
    /// Each test starts from the Vault schema with the local-run rows (stubs/local-run.sql), a fresh marketplace stand-in
    /// on 127.0.0.1:8086 holding stubs/marketplace-data.json, and empty FTP, Rakuten and mail folders.
    /// </summary>
    public abstract class Harness : IDisposable
    {
        protected static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        protected const string FtpFolder = "/home/rakuten/orders/";
        protected const string LocalFolder = "/tmp/vaultprocessor/rakuten/";
        private const string MailFolder = "/tmp/vaultprocessor-mail/new/";
        private readonly Process standIn;

        protected Harness()
        {
            Sql("DROP SCHEMA public CASCADE; CREATE SCHEMA public;" + File.ReadAllText(Root + "src/VaultDbModel/VaultSchema.sql")
                + File.ReadAllText(Root + "stubs/local-run.sql"));
            foreach (var file in Directory.GetFiles(FtpFolder).Concat(Directory.GetFiles(MailFolder)))
            {
                File.Delete(file);
            }
            if (Directory.Exists(LocalFolder))
            {
                Directory.Delete(LocalFolder, true);
            }

            var listening = new ManualResetEventSlim();
            standIn = new Process { StartInfo = new ProcessStartInfo("python3", "stubs/marketplace_server.py 8086 stubs/marketplace-data.json")
                                                { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true } };
            standIn.OutputDataReceived += (sender, line) =>
            {
                if (line.Data != null)
                {
                    listening.Set();
                }
            };
            standIn.Start();
            standIn.BeginOutputReadLine();
            Assert.True(listening.Wait(10000), "the marketplace stand-in did not start");
        }

        public void Dispose()
        {
            standIn.Kill();
            standIn.WaitForExit();
        }

        /// <summary>The worker of a task row, made and set up as frmMain.LoadApplication does it.</summary>
        protected static BaseWorker Worker(string taskName)
        {
            using (var db = new VaultDbContext())
            {
                var task = db.vIntegrationTasks.Single(t => t.Name == taskName);
                var worker = WorkerFactory.GetWorker(task.Name);
                worker.TaskId = task.TaskId;
                worker.TaskName = task.Name;
                worker.TaskDescription = task.Description;
                worker.TaskIsFtp = task.IsFtp;
                worker.TaskFrequency = (FrequencyType)Enum.Parse(typeof(FrequencyType), task.Frequency);
                worker.TaskMinutes = task.Minutes;
                worker.TaskLastRunFileDate = task.LastRunFileDate;
                foreach (var p in db.vIntegrationParameters.Where(p => p.TaskId == task.TaskId))
                {
                    worker.TaskParams.Add(p.ParamName, p.ParamValue);
                }
                worker.Initialize();
                return worker;
            }
        }

        /// <summary>The task's latest TaskRuns row.</summary>
        protected static TaskRun LastRun(BaseWorker worker)
        {
            using (var db = new VaultDbContext())
            {
                return db.TaskRuns.Where(r => r.TaskId == worker.TaskId).OrderByDescending(r => r.TaskRunId).First();
            }
        }

        protected static void Sql(string sql)
        {
            using (var connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["VaultDbContext"].ConnectionString))
            {
                connection.Open();
                new NpgsqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        /// <summary>The mails the SMTP server has received since the test began.</summary>
        protected static string Mails()
        {
            return string.Concat(Directory.GetFiles(MailFolder).Select(File.ReadAllText));
        }

        private static string FindRoot(string folder)
        {
            return Directory.Exists(Path.Combine(folder, "stubs")) ? folder.TrimEnd('/') + "/" : FindRoot(Path.GetDirectoryName(folder.TrimEnd('/')));
        }
    }
}
