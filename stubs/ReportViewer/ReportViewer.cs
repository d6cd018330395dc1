// Plain stand-in for the report viewer control (Microsoft.Reporting.WinForms, assembly
// Microsoft.ReportViewer.WinForms) that the report windows host in a WindowsFormsHost.
// The report renderer is not rebuilt here: this holds the data sources and the embedded
// report name the windows hand over, and shows and renders nothing. Only the members the
// windows call are present.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// The viewer control. Load comes from UserControl.
    /// </summary>
    public class ReportViewer : UserControl
    {
        public ReportViewer()
        {
            LocalReport = new LocalReport();
            ZoomPercent = 100;
        }

        public LocalReport LocalReport { get; private set; }

        [DefaultValue(100)]
        public int ZoomPercent { get; set; }

        /// <summary>
        /// Would draw the report again; nothing is drawn here.
        /// </summary>
        public void RefreshReport()
        {
        }

        /// <summary>
        /// Would clear the drawn report; nothing is drawn here.
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// Drops the report definition and its data sources.
        /// </summary>
        public void Reset()
        {
            LocalReport = new LocalReport();
        }
    }

    public class LocalReport
    {
        public LocalReport()
        {
            DataSources = new List<ReportDataSource>();
        }

        public IList<ReportDataSource> DataSources { get; private set; }

        public string ReportEmbeddedResource { get; set; }

        public void Refresh()
        {
        }

        /// <summary>
        /// No renderer here: every format gives the bytes of nothing.
        /// </summary>
        public byte[] Render(string format)
        {
            return new byte[0];
        }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
