/*
 * Gives every test class the same starting state, plus the reflection helpers that reach frmMain's
 * private members. The constructor rebuilds the public schema from VaultSchema.sql and the
 * local-run rows, empties the FTP and mail folders, deletes the local Rakuten folder, and starts
 * the Python marketplace server, waiting for its first output line. Dispose stops that process and
 * disposes the forms Worker created. Worker loads a frmMain the way the application does and
 * returns one of its workers; LastRun then reads that worker's runs from TaskRuns.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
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
        /// <summary>
        /// Found by walking up from the test binaries to the first folder that holds stubs; it ends
        /// in '/' so paths can be appended directly.
        /// </summary>
        protected static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        protected const string FtpFolder = "/home/rakuten/orders/";
        protected const string LocalFolder = "/tmp/vaultprocessor/rakuten/";
        private const string MailFolder = "/tmp/vaultprocessor-mail/new/";
        private readonly Process standIn;
        /// <summary>
        /// Forms made by Worker, kept so Dispose can dispose them.
        /// </summary>
        private readonly List<frmMain> forms = new List<frmMain>();

        protected Harness()
        {
            // The whole public schema is dropped and rebuilt, so rows from an earlier test never
            // reach the next one; all the statements go in one command.
            Sql("DROP SCHEMA public CASCADE; CREATE SCHEMA public;" + File.ReadAllText(Root + "src/VaultDbModel/VaultSchema.sql")
                + File.ReadAllText(Root + "stubs/local-run.sql"));
            // Both folders must already exist, since Directory.GetFiles throws on a missing one;
            // only their files are removed.
            foreach (var file in Directory.GetFiles(FtpFolder).Concat(Directory.GetFiles(MailFolder)))
            {
                File.Delete(file);
            }
            // Deleted together with its Archive subfolder; tests that need the folder create it
            // again.
            if (Directory.Exists(LocalFolder))
            {
                Directory.Delete(LocalFolder, true);
            }

            // Any line on the server's standard output is taken as the sign that it is listening.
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
            // Waits ten seconds at most, so a server that never starts fails here rather than
            // later against a closed port.
            Assert.True(listening.Wait(10000), "the marketplace stand-in did not start");
        }

        public void Dispose()
        {
            standIn.Kill();
            // Waiting for exit frees port 8086 before the next test starts its own server.
            standIn.WaitForExit();
            forms.ForEach(form => form.Dispose());
        }

        /// <summary>The worker of a task row, as a frmMain loads it.</summary>
        protected BaseWorker Worker(string taskName)
        {
            var form = new frmMain();
            forms.Add(form);
            // Reads the database at call time, so Sql changes made beforehand are what the worker
            // sees.
            Call(form, "LoadApplication");
            // Single throws when no worker, or more than one, has this TaskName.
            return Field<BaseWorkers>(form, "_workers").Single(w => w.TaskName == taskName);
        }

        protected static T Field<T>(frmMain form, string field)
        {
            // A wrong field name makes GetField return null, and the call then throws.
            return (T)typeof(frmMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        protected static void Call(frmMain form, string method, params object[] arguments)
        {
            // An exception thrown by the invoked method arrives wrapped in a
            // TargetInvocationException.
            typeof(frmMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, arguments);
        }

        /// <summary>The task's latest TaskRuns row.</summary>
        protected static TaskRun LastRun(BaseWorker worker)
        {
            using (var db = new VaultDbContext())
            {
                // The highest TaskRunId counts as latest; First throws if the task has not run
                // yet.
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
            // The constructor empties this folder, so every file here came from the current test;
            // the files are joined with no separator.
            return string.Concat(Directory.GetFiles(MailFolder).Select(File.ReadAllText));
        }

        private static string FindRoot(string folder)
        {
            // Trailing '/' is trimmed before taking the parent, since Path.GetDirectoryName of a
            // path ending in '/' returns that same folder.
            return Directory.Exists(Path.Combine(folder, "stubs")) ? folder.TrimEnd('/') + "/" : FindRoot(Path.GetDirectoryName(folder.TrimEnd('/')));
        }
    }
}
