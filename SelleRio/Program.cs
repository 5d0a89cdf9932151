using System;
using System.Collections.Generic;
using System.Data;

namespace SelleRio
{
    class Program
    {
        /// <summary>
        /// The monitor: one Start for each printer in the database; it runs until a line is entered
        /// or standard input ends, then stops each Start (each Stop also resumes every printer).
        /// </summary>
        static void Main()
        {
            List<Start> monitors = new List<Start>();
            foreach (DataRow row in BLL.GetPrinters().Rows)
            {
                Start monitor = new Start();
                monitor.PrinterName = row["Name"].ToString();
                monitor.StartPrinterMonitor();
                Console.WriteLine("Monitoring " + monitor.PrinterName);
                monitors.Add(monitor);
            }

            Console.ReadLine();

            foreach (Start monitor in monitors)
                monitor.Stop();
        }
    }
}
