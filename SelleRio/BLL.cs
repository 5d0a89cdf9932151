/*
 * Wraps stored procedures as static calls: each builds a fresh DAL, names the procedure, adds any
 * parameters, then returns the filled table or the scalar result.
 */
using System.Data;

namespace SelleRio
{
    public class BLL
    {
        public static DataTable GetPrinters()
        {
            DAL data = new DAL();
            data.CommandText = "usp_ReturnPrintersView";

            return data.ExecuteDataTable();
            
        }

        public static DataTable GetMonitorStatus()
        {
            DAL data = new DAL();
            data.CommandText = "usp_ReturnDuplicateSettings";
            
            return data.ExecuteDataTable();
        }

        public static int SubmitJob(string printer, string user, string machine, string doc, int totalpages, int totalsize)
        {

            DAL data = new DAL();
            data.CommandText = "usp_PrintJobSubmit";
            data.AddParameter("@Printer", printer);
            data.AddParameter("@User", user);
            data.AddParameter("@Machine", machine);
            data.AddParameter("@Doc", doc);
            data.AddParameter("@TotalPages", totalpages);
            data.AddParameter("@TotalSize", totalsize);

            // DAL.ExecuteScalar hands back the scalar as a string, which is parsed to int here; a
            // non-numeric result makes int.Parse throw a FormatException.
            return int.Parse(data.ExecuteScalar().ToString());
        }
    }
}
