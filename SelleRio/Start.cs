using System;
using System.Management;
using System.Printing;
using ElroVo;
using System.Data;

namespace SelleRio
{
    public class Start
    {
        string strPrinterName = null;
        PrintQueue queue = null;
        LocalPrintServer server = new LocalPrintServer();

        //EventHandler
        EventArrivedEventHandler oHandler = null;
        ManagementEventWatcher watcher = null;

        //Kept from job to job, so that it remembers the jobs it has already submitted
        Actions act = null;

        //Property
        public string PrinterName
        {
            get
            {
                return strPrinterName;
            } 
            set
            {
                strPrinterName = value;
            }
        }
       
        public void StartPrinterMonitor()
        {
            ManagementScope scope = new ManagementScope("root\\CIMV2");
            scope.Options.EnablePrivileges = true;

            EventQuery eventQuery = new EventQuery("SELECT * FROM __InstanceCreationEvent WITHIN .2 WHERE TargetInstance ISA 'Win32_PrintJob'");          

            // Set the event handler
            oHandler = JobArrived;

            //Initialize the ManagementEventWatcher object with
            //objects that describe the management query scope
            //and specified conditions (events and WQL query).
            watcher = new ManagementEventWatcher(scope, eventQuery);

            //Register for the EventArrived event.
            watcher.EventArrived += oHandler;

            //Start listening for events.
            watcher.Start();
        }

        void JobArrived(object sender, EventArrivedEventArgs e)
        {
            //If Monitor is disabled, pause the queue until changed
            DataTable dt = SelectStatements.ReturnDuplicateSettings();

            int iStatus = 0;

            //Loop status
            foreach (DataRow row in dt.Rows)
            {
                if (row[1].ToString() == "1")
                    iStatus = 1;
            }
            
            
            if (queue == null)
                queue = new PrintQueue(server, strPrinterName);



            if (act == null)
                act = new Actions(strPrinterName);

            if (iStatus == 1)
                queue.Pause();

            act.Inspect();
           

        }


        public void Stop()
        {
            //Stop listening for events
            if (watcher != null)
                watcher.Stop();

            ManagementObjectSearcher WmiSearch = new ManagementObjectSearcher("SELECT * FROM Win32_Printer");
            foreach (ManagementObject Printer in WmiSearch.Get())
            {
               Printer.InvokeMethod("RESUME", null); // Resume printing
            }
            
        }
    }
}
