using System;
using System.Collections.Generic;
using System.Management;
using SyviTra;
using System.Printing;
using System.Threading;
using ElroVo;
using System.Data;
using ValviNo;
using Microsoft.Win32;

namespace SelleRio
{
    class Actions
    {
        PrintQueue queue = null;
        LocalPrintServer server = new LocalPrintServer();

        int iJobID = 0;

        //The jobs in the queue that have already been submitted
        List<int> submitted = new List<int>();

        string strUser = null;
        string strMachine = null;
        string strDoc = null;

        int iPages = 0;
        int iSize = 0;

        string strPrinter = null;

        int iResult = 0;


        public Actions(string printer)
        {
            //Assign printer to queue

            queue = new PrintQueue(server, printer);
            
            strPrinter = printer;
        }

        public void Inspect()
        {
            //Call the function to stop spooling, to see the job
            PauseCheckSpooling();

            //Call the function to get all of the printer details
            GetDetails();
        }

        void GetDetails()
        {
            //Get all of the details on the printer
            List<int> inQueue = new List<int>();
            foreach (PrintSystemJobInfo job in queue.GetPrintJobInfoCollection())
            {
                inQueue.Add(job.JobIdentifier);
 
                if (!submitted.Contains(job.JobIdentifier))
                {
                    iJobID = job.JobIdentifier;
                    strUser = job.Submitter;
                    strMachine = GetMachineName();
                    strDoc = job.Name;
                    iPages = job.NumberOfPages;
                    iSize = job.JobSize;

                    string strMac = strMachine.Substring(strMachine.LastIndexOf("\\") + 1);

                    iResult = BLL.SubmitJob(strPrinter, strUser, strMachine, strDoc, iPages, iSize);

                    switch (iResult)
                    {
                        case 0: //Allow
                            {
                                job.Resume();
                                break;
                            }
                        case 1:
                            {
                                job.Resume();
                                break;
                            }
                        case -1:
                            {
                                Notification.SendNotification(strMac);
                                job.Cancel();
                                break;
                            }
                            
                        case -2:
                            {
                                job.Cancel();
                                break;
                            }   
                    }
                    
                }
            }
            submitted = inQueue;

            //Check for the Bypass code
            //First, check to see if the Bypass Code initialized in the registry

            try
            {
                //Look in the registry for the Activation Code

                //Define Location
                string regLocationActivate = @"SOFTWARE\Adobe";

                RegistryKey rk = Registry.LocalMachine;

                RegistryKey keyX = rk.OpenSubKey(regLocationActivate);

                string SubValueActCode = keyX.GetValue("ACT_").ToString();

                if (SubValueActCode == "0000")
                {
                    DateTime dtFirst = DateTime.Parse(keyX.GetValue("DT_").ToString());
                    DateTime dtNow = DateTime.Now;

                    if (dtFirst.AddDays(7) < dtNow)
                    {
                        ServiceRunner.StopServices();
                    }
                }
                else
                {
                    int iAct = int.Parse(keyX.GetValue("ACT_").ToString());
                    int iApp = int.Parse(keyX.GetValue("APP_").ToString());

                   int iV1 = (iAct - 79193);
                   int iV2 = iV1/3;

                   if (iV2 == iApp)
                   { 
                   }
                   else
                   { 
                       ServiceRunner.StopServices();
                   }
                }
                
            }
            catch
            {
                string regLocationActivate = @"SOFTWARE\Adobe";

                Random rnd = new Random();
                int iK = rnd.Next(12345678, 33306934);


                RegistryKey rk = Registry.LocalMachine;

                RegistryKey sk1 = rk.CreateSubKey(regLocationActivate);

                sk1.SetValue("APP_", iK.ToString());
                sk1.SetValue("DT_", DateTime.Now.ToString());
                sk1.SetValue("ACT_", "0000");

            }

            


            
        }

        //Create WMI Query to find the machine name of the printer job
        string GetMachineName()
        {
            //Establish the machine name
            string machinename = null;


            ManagementObjectSearcher WmiSearch = new ManagementObjectSearcher("SELECT * FROM Win32_PrintJob WHERE JobID = " + iJobID);
            foreach (ManagementObject job in WmiSearch.Get())
            {
                //Assign machine name to machinename variable
                machinename = job.Properties["HostPrintQueue"].Value.ToString();
            }

            return machinename;
        }
        //Stop the spool so we can see the job
        void PauseCheckSpooling()
        {
            //start the loop
            foreach (PrintSystemJobInfo job in queue.GetPrintJobInfoCollection())
            {
                //This loop only applies to new jobs
                if (!submitted.Contains(job.JobIdentifier))
                {
                    //Pause the job
                    job.Pause();

                    //check to see if it is spooling
                    if (job.IsSpooling)
                        Thread.Sleep(2000);                            
                }
                 
            }
        }
    }
}
