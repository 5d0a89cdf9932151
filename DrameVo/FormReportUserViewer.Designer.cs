namespace DrameVo
{
    partial class FormReportUserViewer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
        private System.Windows.Forms.BindingSource usp_UserReportBindingSource;
        private ValbenoPMDataSet ValbenoPMDataSet;
        private DrameVo.ValbenoPMDataSetTableAdapters.usp_UserReportTableAdapter usp_UserReportTableAdapter;
        private System.Windows.Forms.BindingSource usp_PrinterReportBindingSource;
        private DrameVo.ValbenoPMDataSetTableAdapters.usp_PrinterReportTableAdapter usp_PrinterReportTableAdapter;
        private System.Windows.Forms.BindingSource usp_MachineReportBindingSource;
        private ValbenoPMDataSetMac ValbenoPMDataSetMac;
        private DrameVo.ValbenoPMDataSetMacTableAdapters.usp_MachineReportTableAdapter usp_MachineReportTableAdapter;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource1 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource();
            this.usp_UserReportBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ValbenoPMDataSet = new DrameVo.ValbenoPMDataSet();
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.usp_UserReportTableAdapter = new DrameVo.ValbenoPMDataSetTableAdapters.usp_UserReportTableAdapter();
            this.usp_PrinterReportBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.usp_PrinterReportTableAdapter = new DrameVo.ValbenoPMDataSetTableAdapters.usp_PrinterReportTableAdapter();
            this.ValbenoPMDataSetMac = new DrameVo.ValbenoPMDataSetMac();
            this.usp_MachineReportBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.usp_MachineReportTableAdapter = new DrameVo.ValbenoPMDataSetMacTableAdapters.usp_MachineReportTableAdapter();
            ((System.ComponentModel.ISupportInitialize)(this.usp_UserReportBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValbenoPMDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.usp_PrinterReportBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValbenoPMDataSetMac)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.usp_MachineReportBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // usp_UserReportBindingSource
            // 
            this.usp_UserReportBindingSource.DataMember = "usp_UserReport";
            this.usp_UserReportBindingSource.DataSource = this.ValbenoPMDataSet;
            // 
            // ValbenoPMDataSet
            // 
            this.ValbenoPMDataSet.DataSetName = "ValbenoPMDataSet";
            this.ValbenoPMDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            reportDataSource1.Name = "ValbenoPMDataSet_usp_UserReport";
            reportDataSource1.Value = this.usp_UserReportBindingSource;
            reportDataSource2.Name = "ValbenoPMDataSetMac_usp_MachineReport";
            reportDataSource2.Value = this.usp_MachineReportBindingSource;
            this.reportViewer1.LocalReport.DataSources.Add(reportDataSource1);
            this.reportViewer1.LocalReport.DataSources.Add(reportDataSource2);
            this.reportViewer1.LocalReport.ReportEmbeddedResource = "DrameVo.Reports.rptUserDetailed.rdlc";
            this.reportViewer1.Location = new System.Drawing.Point(0, 0);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.Size = new System.Drawing.Size(543, 315);
            this.reportViewer1.TabIndex = 0;
            // 
            // usp_UserReportTableAdapter
            // 
            this.usp_UserReportTableAdapter.ClearBeforeFill = true;
            // 
            // usp_PrinterReportBindingSource
            // 
            this.usp_PrinterReportBindingSource.DataMember = "usp_PrinterReport";
            this.usp_PrinterReportBindingSource.DataSource = this.ValbenoPMDataSet;
            // 
            // usp_PrinterReportTableAdapter
            // 
            this.usp_PrinterReportTableAdapter.ClearBeforeFill = true;
            // 
            // ValbenoPMDataSetMac
            // 
            this.ValbenoPMDataSetMac.DataSetName = "ValbenoPMDataSetMac";
            this.ValbenoPMDataSetMac.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // usp_MachineReportBindingSource
            // 
            this.usp_MachineReportBindingSource.DataMember = "usp_MachineReport";
            this.usp_MachineReportBindingSource.DataSource = this.ValbenoPMDataSetMac;
            // 
            // usp_MachineReportTableAdapter
            // 
            this.usp_MachineReportTableAdapter.ClearBeforeFill = true;
            // 
            // FormReportUserViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(543, 315);
            this.Controls.Add(this.reportViewer1);
            this.Name = "FormReportUserViewer";
            this.Text = "FormReportViewer";
            this.Load += new System.EventHandler(this.FormReportViewer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.usp_UserReportBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValbenoPMDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.usp_PrinterReportBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValbenoPMDataSetMac)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.usp_MachineReportBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
