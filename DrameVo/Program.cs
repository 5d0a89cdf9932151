using System;
using System.Windows.Forms;

namespace DrameVo
{
    static class Program
    {
        /// <summary>
        /// DrameVo USERID FROM TO: the user detailed report of that user for that date range.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new FormReportUserViewer(int.Parse(args[0]), DateTime.Parse(args[1]), DateTime.Parse(args[2])));
        }
    }
}
