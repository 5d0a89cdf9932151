// Stand-in for Microsoft ReportViewer for WinForms, which no package serves here. It is a plain
// renderer: RefreshReport loads the embedded .rdlc named by ReportEmbeddedResource, checks that each
// of its data sets has a data source, and shows in a grid the rows of the data sets that the report's
// body lists.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public class ReportDataSource
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class LocalReport
    {
        string resource;
        Assembly resourceAssembly;

        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();

        /// <summary>The resource is looked up in the assembly that names it, as the real one does.</summary>
        public string ReportEmbeddedResource
        {
            get { return resource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resource = value;
                resourceAssembly = Assembly.GetCallingAssembly();
            }
        }

        internal XDocument Load()
        {
            Stream stream = resourceAssembly?.GetManifestResourceStream(resource);
            if (stream == null)
                throw new InvalidOperationException("The report definition for report '" + resource + "' has not been specified");
            using (stream)
                return XDocument.Load(stream);
        }
    }

    public class ReportViewer : Control
    {
        public LocalReport LocalReport { get; } = new LocalReport();

        public void RefreshReport()
        {
            XDocument report = LocalReport.Load();
            foreach (XElement dataSet in report.Descendants().Where(e => e.Name.LocalName == "DataSet"))
            {
                string name = (string)dataSet.Attribute("Name");
                if (!LocalReport.DataSources.Any(d => d.Name == name))
                    throw new InvalidOperationException("A data source instance has not been supplied for the data source '" + name + "'.");
            }
            Controls.Clear();
            foreach (string name in report.Descendants().Where(e => e.Name.LocalName == "DataSetName").Select(e => e.Value).Distinct())
            {
                DataGridView grid = new DataGridView();
                grid.Dock = DockStyle.Fill;
                grid.ReadOnly = true;
                grid.AllowUserToAddRows = false;
                grid.DataSource = LocalReport.DataSources.First(d => d.Name == name).Value;
                Controls.Add(grid);
            }
        }
    }
}
