/*
 * Submits one job for the user and one for someone else. It then opens the per-user report window
 * for today's range. The grid inside the report viewer must list only the user's document.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DrameVo;
using Microsoft.Reporting.WinForms;
using SelleRio;
using Xunit;
using static Tests.Data;

namespace Tests
{
    public class ReportWindowTests
    {
        [Fact]
        public void TheWindowShowsTheUsersJobsInTheRange()
        {
            string printer = NewPrinter(0.05m), name = Unique("user"), other = Unique("other");
            int user = NewUser(name, NewScheme(false, 100, true));
            NewUser(other, NewScheme(false, 100, true));
            BLL.SubmitJob(printer, name, "PC1", "mine.doc", 2, 10);
            BLL.SubmitJob(printer, other, "PC1", "theirs.doc", 2, 10);

            using (FormReportUserViewer form = new FormReportUserViewer(user, DateTime.Today, DateTime.Today.AddDays(1)))
            {
                form.Show();
                // Lets the shown form process its pending messages, so the grid is filled before
                // it is read.
                Application.DoEvents();
                DataGridView grid = form.Controls.OfType<ReportViewer>().Single().Controls.OfType<DataGridView>().Single();
                Assert.Equal(new object[] { "mine.doc" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Document"].Value));
            }
        }
    }
}
