using System;
using System.Data;
using ElroVo;

namespace DrameVo
{
    /// <summary>
    /// The report's typed data sets, with only the tables and members that FormReportUserViewer uses.
    /// </summary>
    public class ValbenoPMDataSet : DataSet
    {
        public ValbenoPMDataSet()
        {
            usp_UserReport = Tables.Add("usp_UserReport");
            Tables.Add("usp_PrinterReport");
        }

        public DataTable usp_UserReport { get; }
    }

    public class ValbenoPMDataSetMac : DataSet
    {
        public ValbenoPMDataSetMac()
        {
            Tables.Add("usp_MachineReport");
        }
    }
}

namespace DrameVo.ValbenoPMDataSetTableAdapters
{
    public class usp_UserReportTableAdapter
    {
        public bool ClearBeforeFill { get; set; }

        /// <summary>Fills the table with usp_UserReport's rows for the user and the date range.</summary>
        public int Fill(DataTable dataTable, int UserID, DateTime DateFrom, DateTime DateTo)
        {
            if (ClearBeforeFill)
                dataTable.Clear();
            dataTable.Load(Reports.UserDetailedReport(UserID, DateFrom, DateTo).CreateDataReader());
            return dataTable.Rows.Count;
        }
    }

    public class usp_PrinterReportTableAdapter
    {
        public bool ClearBeforeFill { get; set; }
    }
}

namespace DrameVo.ValbenoPMDataSetMacTableAdapters
{
    public class usp_MachineReportTableAdapter
    {
        public bool ClearBeforeFill { get; set; }
    }
}
