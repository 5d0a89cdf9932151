using System;
using System.Data;

namespace SelleRio
{
    class Program
    {
        /// <summary>
        /// The monitor: one Start for each printer in the database; it runs until a line is entered
        /// or standard input ends, then resumes every printer (Stop resumes them all at once).
        /// </summary>
        static void Main()
        {
            foreach (DataRow row in BLL.GetPrinters().Rows)
            {
                Start monitor = new Start();
                monitor.PrinterName = row["Name"].ToString();
                monitor.StartPrinterMonitor();
                Console.WriteLine("Monitoring " + monitor.PrinterName);
            }

            Console.ReadLine();

            new Start().Stop();
        }
    }
}
