// Stand-in for the Windows print spooler (System.Printing) and WMI (System.Management), which Mono
// does not have. The spool is the folder named by SPOOL_DIR: a folder per printer, and in it a text
// file per job, NAME.job, of Key=Value lines (JobID, Submitter, Document, Pages, Size, HostPrintQueue,
// State). A printed job moves to the printer's printed/ folder, a cancelled one to cancelled/; a
// paused queue holds the file .paused and keeps its resumed jobs until the queue is resumed; a
// queue's folder is made when it is first opened. Only the members that SelleRio calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Printing
{
    static class Spool
    {
        public const string PausedMark = ".paused";

        public static string Root
        {
            get { return Environment.GetEnvironmentVariable("SPOOL_DIR") ?? throw new InvalidOperationException("SPOOL_DIR is not set"); }
        }

        public static string[] Printers()
        {
            return Directory.GetDirectories(Root);
        }

        public static string[] JobFiles(string printerFolder)
        {
            return Directory.GetFiles(printerFolder, "*.job").OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        public static Dictionary<string, string> Read(string jobFile)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(jobFile))
            {
                int at = line.IndexOf('=');
                if (at > 0)
                    fields[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
            }
            return fields;
        }

        public static void SetState(string jobFile, string state)
        {
            File.WriteAllLines(jobFile, File.ReadAllLines(jobFile).Where(l => !l.StartsWith("State=")).Concat(new[] { "State=" + state }));
        }

        public static void MoveTo(string jobFile, string list)
        {
            string folder = Path.Combine(Path.GetDirectoryName(jobFile), list);
            Directory.CreateDirectory(folder);
            string target = Path.Combine(folder, Path.GetFileName(jobFile));
            File.Delete(target);
            File.Move(jobFile, target);
        }
    }

    public class LocalPrintServer
    {
    }

    public class PrintQueue
    {
        readonly string folder;

        /// <summary>
        /// The server argument is ignored, and a missing queue folder is created, so any name opens
        /// an empty queue. System.Printing instead throws a PrintQueueException for a queue that
        /// does not exist.
        /// </summary>
        public PrintQueue(LocalPrintServer server, string printQueueName)
        {
            folder = Path.Combine(Spool.Root, printQueueName);
            Directory.CreateDirectory(folder);
        }

        public IEnumerable<PrintSystemJobInfo> GetPrintJobInfoCollection()
        {
            return Spool.JobFiles(folder).Select(f => new PrintSystemJobInfo(f)).ToList();
        }

        public void Pause()
        {
            File.WriteAllText(Path.Combine(folder, Spool.PausedMark), "");
        }
    }

    /// <summary>A snapshot of one job file, as the spooler's own class is a snapshot of the job.</summary>
    public class PrintSystemJobInfo
    {
        readonly string file;
        readonly Dictionary<string, string> fields;

        internal PrintSystemJobInfo(string jobFile)
        {
            file = jobFile;
            fields = Spool.Read(jobFile);
        }

        public int JobIdentifier { get { return int.Parse(fields["JobID"]); } }
        public string Submitter { get { return fields["Submitter"]; } }
        public string Name { get { return fields["Document"]; } }
        public int NumberOfPages { get { return int.Parse(fields["Pages"]); } }
        public int JobSize { get { return int.Parse(fields["Size"]); } }
        public bool IsSpooling { get { return fields.TryGetValue("State", out string state) && state == "Spooling"; } }

        public void Pause()
        {
            Spool.SetState(file, "Paused");
        }

        public void Resume()
        {
            if (File.Exists(Path.Combine(Path.GetDirectoryName(file), Spool.PausedMark)))
                Spool.SetState(file, "Printing");
            else
                Spool.MoveTo(file, "printed");
        }

        public void Cancel()
        {
            Spool.MoveTo(file, "cancelled");
        }
    }
}

namespace System.Management
{
    using System.Printing;

    public class ConnectionOptions
    {
        public bool EnablePrivileges { get; set; }
    }

    public class ManagementScope
    {
        /// <summary>
        /// The path is ignored: every scope sees the one spool under SPOOL_DIR, unlike
        /// System.Management, which connects to the machine and namespace the path names.
        /// </summary>
        public ManagementScope(string path)
        {
            Options = new ConnectionOptions();
        }

        public ConnectionOptions Options { get; }
    }

    public class EventQuery
    {
        public EventQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; }
    }

    public class EventArrivedEventArgs : EventArgs
    {
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>Raises EventArrived once for each job file that appears in any printer's folder.</summary>
    public class ManagementEventWatcher
    {
        public ManagementEventWatcher(ManagementScope scope, EventQuery query)
        {
            if (!query.QueryString.Contains("Win32_PrintJob"))
                throw new NotSupportedException(query.QueryString);
        }

        public event EventArrivedEventHandler EventArrived;

        volatile bool stopped;

        /// <summary>
        /// Polls every 200 ms on a background thread instead of receiving WMI events. A job file
        /// that appears and goes between two polls raises no event, and the event arguments carry
        /// no NewEvent object.
        /// </summary>
        public void Start()
        {
            HashSet<string> seen = new HashSet<string>(AllJobFiles());
            stopped = false;
            Thread poll = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(200);
                    if (stopped)
                        return;
                    string[] now = AllJobFiles();
                    foreach (string job in now)
                        if (seen.Add(job))
                            EventArrived?.Invoke(this, new EventArrivedEventArgs());
                    seen.IntersectWith(now);
                }
            });
            poll.IsBackground = true;
            poll.Start();
        }

        public void Stop()
        {
            stopped = true;
        }

        static string[] AllJobFiles()
        {
            return Spool.Printers().SelectMany(Spool.JobFiles).ToArray();
        }
    }

    public class PropertyData
    {
        /// <summary>
        /// Each value is the job file's text as a string, where WMI gives every property its own
        /// type.
        /// </summary>
        public object Value { get; internal set; }
    }

    public class ManagementObject
    {
        readonly string printerFolder;

        internal ManagementObject(Dictionary<string, string> fields, string printerFolder)
        {
            this.printerFolder = printerFolder;
            Properties = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> field in fields)
                Properties[field.Key] = new PropertyData { Value = field.Value };
        }

        public Dictionary<string, PropertyData> Properties { get; }

        public object InvokeMethod(string methodName, object[] args)
        {
            if (printerFolder == null || methodName != "RESUME")
                throw new NotSupportedException(methodName);
            File.Delete(Path.Combine(printerFolder, Spool.PausedMark));
            foreach (string job in Spool.JobFiles(printerFolder))
                if (!Spool.Read(job).TryGetValue("State", out string state) || state != "Paused")
                    Spool.MoveTo(job, "printed");
            return 0;
        }
    }

    /// <summary>Answers SELECT * FROM Win32_Printer or Win32_PrintJob, with an optional WHERE Name = Value.</summary>
    public class ManagementObjectSearcher
    {
        readonly Match query;

        public ManagementObjectSearcher(string queryString)
        {
            query = Regex.Match(queryString, @"^\s*SELECT \* FROM (Win32_Printer|Win32_PrintJob)(?: WHERE (\w+) = '?([^']*)'?)?\s*$", RegexOptions.IgnoreCase);
            if (!query.Success)
                throw new NotSupportedException(queryString);
        }

        public IEnumerable<ManagementObject> Get()
        {
            bool printers = query.Groups[1].Value.Equals("Win32_Printer", StringComparison.OrdinalIgnoreCase);
            List<ManagementObject> found = new List<ManagementObject>();
            foreach (string printer in Spool.Printers())
            {
                // A printer object has only a Name property, where a real Win32_Printer instance
                // carries many more.
                IEnumerable<Dictionary<string, string>> rows = printers
                    ? new[] { new Dictionary<string, string> { { "Name", Path.GetFileName(printer) } } }
                    : Spool.JobFiles(printer).Select(Spool.Read);
                foreach (Dictionary<string, string> fields in rows)
                    if (!query.Groups[2].Success || (fields.TryGetValue(query.Groups[2].Value, out string value) && value == query.Groups[3].Value))
                        found.Add(new ManagementObject(fields, printers ? printer : null));
            }
            return found;
        }
    }
}
