/*
 * Shows a detailed report for one user between two dates: the constructor stores the filter, and
 * the load handler fills the user report table before rendering.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DrameVo
{
    public partial class FormReportUserViewer : Form
    {
        int _iUserID;
        DateTime dtFrom;
        DateTime dtTo;
        ValviNo.ReadReg rr = new ValviNo.ReadReg();

        public FormReportUserViewer(int userid, DateTime from, DateTime to)
        {
            InitializeComponent();
            _iUserID = userid;
            dtFrom = from;
            dtTo = to;
        }

        private void FormReportViewer_Load(object sender, EventArgs e)
        {
            // The fill runs before RefreshReport so the viewer renders the fetched rows.
            this.usp_UserReportTableAdapter.Fill(this.ValbenoPMDataSet.usp_UserReport, _iUserID, dtFrom, dtTo);
            this.reportViewer1.RefreshReport();
        }
    }
}
