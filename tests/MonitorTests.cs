/*
 * Drives the print monitor through a spool folder named by SPOOL_DIR. Jobs are dropped as files of
 * key=value lines. Sent messages and service commands are expected as lines in the log named by
 * NET_LOG. Each outcome is polled for rather than awaited with a fixed sleep, except where the
 * test checks that nothing happens.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ElroVo;
using SelleRio;
using SyviTra;
using Xunit;
using static Tests.Data;

namespace Tests
{
    public class MonitorTests
    {
        static readonly string Spool = Environment.GetEnvironmentVariable("SPOOL_DIR");
        static readonly string NetLog = Environment.GetEnvironmentVariable("NET_LOG");
        /// <summary>
        /// Job ids start at a random point and are taken with Interlocked.Increment, so no two jobs
        /// in a run share an id.
        /// </summary>
        static int lastJob = new Random().Next(1000000);

        static Start Monitor(string printer)
        {
            // The printer's spool folder must exist before the monitor starts; the returned Start
            // lets a test stop it.
            Directory.CreateDirectory(Path.Combine(Spool, printer));
            Start monitor = new Start();
            monitor.PrinterName = printer;
            monitor.StartPrinterMonitor();
            return monitor;
        }

        /// <summary>Drops a job into the printer's spool folder; returns where it lands once printed, and once cancelled.</summary>
        static string[] DropJob(string printer, string user, string machine, int pages)
        {
            string id = Interlocked.Increment(ref lastJob).ToString(), folder = Path.Combine(Spool, printer);
            // The job is written as .tmp and then renamed to .job, so a watcher for .job files
            // only sees the finished file.
            File.WriteAllLines(Path.Combine(folder, id + ".tmp"), new[] { "JobID=" + id, "Submitter=" + user, "Document=" + id + ".doc",
                "Pages=" + pages, "Size=1024", @"HostPrintQueue=\\" + machine, "State=Printing" });
            File.Move(Path.Combine(folder, id + ".tmp"), Path.Combine(folder, id + ".job"));
            return new[] { Path.Combine(folder, "printed", id + ".job"), Path.Combine(folder, "cancelled", id + ".job") };
        }

        static void WaitFor(Func<bool> done)
        {
            // Polls up to 100 times at 100 ms, about ten seconds. It then asserts once more, so a
            // timeout fails the test.
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done());
        }

        [Fact]
        public void NewJobsArePrintedAndChargedOrCancelledWithTheNotice()
        {
            UpdateStatements.UpdateDuplicateSettings(false, false, false, 0);
            string notice = Unique("Not enough credits ");
            UpdateStatements.UpdateUserNotification(notice);
            string printer = NewPrinter(0.10m), rich = Unique("rich"), poor = Unique("poor"), machine = Unique("PC");
            Monitor(printer);
            int richId = NewUser(rich, NewScheme(false, 10, true));
            NewUser(poor, NewScheme(false, 2, true));

            string[] richJob = DropJob(printer, rich, machine, 3);
            WaitFor(() => File.Exists(richJob[0]));
            // 10 credits less 3 pages leaves 7.
            Assert.Equal(7, Credits(richId));

            string[] poorJob = DropJob(printer, poor, machine, 3);
            // 3 pages exceed the 2 credits, so the job is expected to be cancelled. The notice is
            // expected in the log as a message sent to the submitting machine.
            WaitFor(() => File.Exists(poorJob[1]));
            WaitFor(() => File.ReadAllLines(NetLog).Contains("SEND " + machine + " " + notice));
            Assert.False(File.Exists(poorJob[0]));
        }

        [Fact]
        public void TheQueueIsPausedWhenManagedAndStopResumesIt()
        {
            // The third flag turns on queue management, which is expected to pause the queue.
            UpdateStatements.UpdateDuplicateSettings(false, false, true, 0);
            string printer = NewPrinter(0.10m), user = Unique("user"), machine = Unique("PC");
            Start monitor = Monitor(printer);
            int id = NewUser(user, NewScheme(false, 10, true));
            // The paused queue keeps each job, which the later jobs' turns neither hold nor charge again.
            string[][] jobs = new string[3][];
            for (int i = 0; i < jobs.Length; i++)
            {
                jobs[i] = DropJob(printer, user, machine, 1);
                // Each one-page job costs one credit, so the balance goes 9, 8, 7. The lambda
                // reads i while the loop is still on that turn.
                WaitFor(() => Credits(id) == 9 - i);
            }
            UpdateStatements.UpdateDuplicateSettings(false, false, false, 0);
            string paused = Path.Combine(Spool, printer, ".paused");
            Assert.True(File.Exists(paused));
            // Stopping is expected to remove the pause marker and let the held jobs finish
            // printing.
            monitor.Stop();
            Assert.False(File.Exists(paused));
            WaitFor(() => jobs.All(job => File.Exists(job[0])));

            // Once stopped, the monitor leaves new jobs alone.
            string[] last = DropJob(printer, user, machine, 1);
            Thread.Sleep(1000);
            // The job stays where it was dropped, neither printed nor cancelled, and the balance
            // stays at 7.
            Assert.True(File.Exists(Path.Combine(Spool, printer, Path.GetFileName(last[0]))));
            Assert.Equal(7, Credits(id));
        }

        [Fact]
        public void ServicesStartThenStopMonitorFirst()
        {
            // Counts the existing log lines first, so only lines written by this test are
            // compared.
            int before = File.Exists(NetLog) ? File.ReadAllLines(NetLog).Length : 0;
            ServiceRunner.StartServices();
            ServiceRunner.StopServices();
            Assert.Equal(new[] { "START VALBENOMONITOR", "START VALBENOSCHEDULEMANAGER", "STOP VALBENOMONITOR", "STOP VALBENOSCHEDULEMANAGER" },
                File.ReadAllLines(NetLog).Skip(before));
        }
    }
}
