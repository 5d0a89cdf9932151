/*
 * Starts or stops two Windows services by running NET.EXE START or STOP for each in turn, with a
 * hidden window, blocking until each command finishes before the next begins.
 */
using System.Diagnostics;

namespace SyviTra
{
    public class ServiceRunner
    {
        //This function will try and start the required services that are not already started    
        public static void StartServices()
        {
            // One Process object is reused: its StartInfo is reassigned after WaitForExit, so the
            // second command only launches once the first has exited.
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
            myProcess.StartInfo.FileName = "NET.EXE";
            myProcess.StartInfo.Arguments = "START VALBENOMONITOR";
            myProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            myProcess.Start();
            // NET.EXE reports failure, such as a service already in the requested state, through
            // its exit code, which is not read here, so the method returns normally.
            myProcess.WaitForExit();

            myProcess.StartInfo.FileName = "NET.EXE";
            myProcess.StartInfo.Arguments = "START VALBENOSCHEDULEMANAGER";
            myProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            myProcess.Start();
            myProcess.WaitForExit();
        }

        //This function will try and stop the services that are running    
        public static void StopServices()
        {
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
            myProcess.StartInfo.FileName = "NET.EXE";
            myProcess.StartInfo.Arguments = "STOP VALBENOMONITOR";
            myProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            myProcess.Start();
            myProcess.WaitForExit();

            myProcess.StartInfo.FileName = "NET.EXE";
            // Stop order matches start order, monitor first then schedule manager.
            myProcess.StartInfo.Arguments = "STOP VALBENOSCHEDULEMANAGER";
            myProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            myProcess.Start();
            myProcess.WaitForExit();
        }
    }
}
